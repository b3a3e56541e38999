// Stands in for Revit's UI API (RevitAPIUI.dll): Revit, the CAD host program, can't be had here.
using System;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// The buttons that a task dialog offers.
    /// </summary>
    [Flags]
    public enum TaskDialogCommonButtons
    {
        None = 0,
        Ok = 1,
        Cancel = 8
    }

    /// <summary>
    /// The button that closed a task dialog.
    /// </summary>
    public enum TaskDialogResult
    {
        None = 0,
        Ok = 1
    }

    /// <summary>
    /// The host's message dialog, written to standard output here. Show answers with the default
    /// button, as a user who presses Enter.
    /// </summary>
    public class TaskDialog
    {
        private readonly string title;

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskDialog"/> class.
        /// </summary>
        public TaskDialog(string title)
        {
            this.title = title;
        }

        /// <summary>
        /// Gets or sets the main instruction.
        /// </summary>
        public string MainInstruction { get; set; }

        /// <summary>
        /// Gets or sets the main content.
        /// </summary>
        public string MainContent { get; set; }

        /// <summary>
        /// Gets or sets the buttons offered.
        /// </summary>
        public TaskDialogCommonButtons CommonButtons { get; set; }

        /// <summary>
        /// Gets or sets the button that Enter presses.
        /// </summary>
        public TaskDialogResult DefaultButton { get; set; }

        /// <summary>
        /// Shows a dialog with a title and a text.
        /// </summary>
        public static void Show(string title, string mainInstruction)
        {
            Console.WriteLine($"[TaskDialog] {title}: {mainInstruction}");
        }

        /// <summary>
        /// Shows the dialog and answers with its default button.
        /// </summary>
        public TaskDialogResult Show()
        {
            Console.WriteLine($"[TaskDialog] {title}: {MainInstruction}");
            Console.WriteLine(MainContent);
            return DefaultButton;
        }
    }
}

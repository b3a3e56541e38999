using System;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    /// <summary>
    /// Plays Revit's part for the PegBoard add-in on the Revit stand-in in stubs/, in Revit's
    /// order: start, open a document, press the add-in's ribbon buttons, idle, shut down.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Runs the host with the document named by the first argument.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            var controlledApp = new UIControlledApplication();
            IExternalApplication addIn = new PegBoard.PegBoardApplication();
            try
            {
                Console.WriteLine($"OnStartup: {addIn.OnStartup(controlledApp)}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Revit: the add-in PegBoard failed to start: {ex.Message}");
            }

            Document document = controlledApp.ControlledApplication.OpenDocumentFile(args.Length > 0 ? args[0] : "Project1.rvt");
            Console.WriteLine($"Opened {document.Title}; PegBoard tools loaded: {PegBoard.ToolManager.ToolCount}");
            var uiApp = new UIApplication(new Application { VersionNumber = "2025" }, new UIDocument(document));

            foreach (RibbonPanel panel in controlledApp.GetRibbonPanels())
            {
                foreach (RibbonItem item in panel.GetItems())
                {
                    var button = (PushButton)item;
                    var command = (IExternalCommand)Assembly.LoadFrom(button.AssemblyName).CreateInstance(button.ClassName);
                    string message = null;
                    Result result = command.Execute(new ExternalCommandData(uiApp), ref message, new ElementSet());
                    Console.WriteLine($"Pressed {panel.Name} > {button.Name}: {result}");
                }
            }

            uiApp.Idle();
            Console.WriteLine("Idle: raised external events run");
            Console.WriteLine($"OnShutdown: {addIn.OnShutdown(controlledApp)}");
        }
    }
}

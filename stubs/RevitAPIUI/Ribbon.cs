// Stands in for Revit's UI API (RevitAPIUI.dll): Revit, the CAD host program, can't be had here.
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// A panel on the host's ribbon. It keeps the items added to it.
    /// </summary>
    public class RibbonPanel
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        internal RibbonPanel(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gets the panel's name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Adds a push button.
        /// </summary>
        public RibbonItem AddItem(PushButtonData itemData)
        {
            var button = new PushButton(itemData);
            items.Add(button);
            return button;
        }

        /// <summary>
        /// Gets the items added so far.
        /// </summary>
        public IList<RibbonItem> GetItems()
        {
            return new List<RibbonItem>(items);
        }
    }

    /// <summary>
    /// An item on a ribbon panel.
    /// </summary>
    public abstract class RibbonItem
    {
        /// <summary>
        /// Gets the item's name.
        /// </summary>
        public string Name { get; protected set; }
    }

    /// <summary>
    /// A button that runs the external command named by its class name.
    /// </summary>
    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data)
        {
            Name = data.Name;
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
        }

        /// <summary>
        /// Gets the path of the assembly that holds the command.
        /// </summary>
        public string AssemblyName { get; }

        /// <summary>
        /// Gets the full name of the command's class.
        /// </summary>
        public string ClassName { get; }
    }

    /// <summary>
    /// What a push button is made from.
    /// </summary>
    public class PushButtonData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PushButtonData"/> class.
        /// </summary>
        public PushButtonData(string name, string text, string assemblyName, string className)
        {
            Name = name;
            Text = text;
            AssemblyName = assemblyName;
            ClassName = className;
        }

        /// <summary>
        /// Gets the button's name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the button's text.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets the path of the assembly that holds the command.
        /// </summary>
        public string AssemblyName { get; }

        /// <summary>
        /// Gets the full name of the command's class.
        /// </summary>
        public string ClassName { get; }

        /// <summary>
        /// Gets or sets the large image (a WPF image source in the host).
        /// </summary>
        public object LargeImage { get; set; }

        /// <summary>
        /// Gets or sets the small image (a WPF image source in the host).
        /// </summary>
        public object Image { get; set; }

        /// <summary>
        /// Gets or sets the tooltip.
        /// </summary>
        public string ToolTip { get; set; }

        /// <summary>
        /// Gets or sets the long description.
        /// </summary>
        public string LongDescription { get; set; }
    }
}

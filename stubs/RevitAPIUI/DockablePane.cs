// Stands in for Revit's UI API (RevitAPIUI.dll): Revit, the CAD host program, can't be had here.
using System;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Where a dockable pane is docked.
    /// </summary>
    public enum DockPosition
    {
        Right
    }

    /// <summary>
    /// The id of a dockable pane.
    /// </summary>
    public class DockablePaneId
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DockablePaneId"/> class.
        /// </summary>
        public DockablePaneId(Guid guid)
        {
            Guid = guid;
        }

        /// <summary>
        /// Gets the pane's GUID.
        /// </summary>
        public Guid Guid { get; }
    }

    /// <summary>
    /// How a dockable pane is placed.
    /// </summary>
    public class DockablePaneState
    {
        /// <summary>
        /// Gets or sets where the pane is docked.
        /// </summary>
        public DockPosition DockPosition { get; set; }
    }

    /// <summary>
    /// What a provider sets up for a dockable pane.
    /// </summary>
    public class DockablePaneProviderData
    {
        /// <summary>
        /// Gets or sets the pane's content (a WPF element in the host).
        /// </summary>
        public object FrameworkElement { get; set; }

        /// <summary>
        /// Gets or sets the pane's first placement.
        /// </summary>
        public DockablePaneState InitialState { get; set; }
    }

    /// <summary>
    /// Sets up a dockable pane when the host registers it.
    /// </summary>
    public interface IDockablePaneProvider
    {
        /// <summary>
        /// Sets the pane's content and first placement.
        /// </summary>
        void SetupDockablePane(DockablePaneProviderData data);
    }

    /// <summary>
    /// A dockable pane, shown or hidden.
    /// </summary>
    public class DockablePane
    {
        private bool shown;

        /// <summary>
        /// Shows the pane.
        /// </summary>
        public void Show()
        {
            shown = true;
        }

        /// <summary>
        /// Hides the pane.
        /// </summary>
        public void Hide()
        {
            shown = false;
        }

        /// <summary>
        /// Tells whether the pane is shown.
        /// </summary>
        public bool IsShown()
        {
            return shown;
        }
    }
}

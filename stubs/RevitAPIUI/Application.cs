// Stands in for Revit's UI API (RevitAPIUI.dll): Revit, the CAD host program, can't be had here.
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI
{
    /// <summary>
    /// What an external application or command tells the host.
    /// </summary>
    public enum Result
    {
        Failed = -1,
        Succeeded = 0
    }

    /// <summary>
    /// An add-in that the host starts and shuts down.
    /// </summary>
    public interface IExternalApplication
    {
        /// <summary>
        /// Called when the host starts.
        /// </summary>
        Result OnStartup(UIControlledApplication application);

        /// <summary>
        /// Called when the host closes.
        /// </summary>
        Result OnShutdown(UIControlledApplication application);
    }

    /// <summary>
    /// A command that the host runs when its ribbon button is pressed.
    /// </summary>
    public interface IExternalCommand
    {
        /// <summary>
        /// Runs the command.
        /// </summary>
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    /// <summary>
    /// What the host hands an external command.
    /// </summary>
    public class ExternalCommandData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExternalCommandData"/> class.
        /// </summary>
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        /// <summary>
        /// Gets the running session.
        /// </summary>
        public UIApplication Application { get; }
    }

    /// <summary>
    /// The host's user interface as an add-in sees it while it starts. It keeps the ribbon panels
    /// and the dockable panes that the add-in adds.
    /// </summary>
    public class UIControlledApplication
    {
        private readonly List<RibbonPanel> ribbonPanels = new List<RibbonPanel>();
        private readonly Dictionary<Guid, DockablePaneProviderData> dockablePanes = new Dictionary<Guid, DockablePaneProviderData>();

        /// <summary>
        /// Gets the host application.
        /// </summary>
        public ControlledApplication ControlledApplication { get; } = new ControlledApplication();

        /// <summary>
        /// Adds a ribbon panel with a name.
        /// </summary>
        public RibbonPanel CreateRibbonPanel(string panelName)
        {
            var panel = new RibbonPanel(panelName);
            ribbonPanels.Add(panel);
            return panel;
        }

        /// <summary>
        /// Gets the ribbon panels added so far.
        /// </summary>
        public List<RibbonPanel> GetRibbonPanels()
        {
            return new List<RibbonPanel>(ribbonPanels);
        }

        /// <summary>
        /// Keeps a dockable pane and has its provider set it up, as the host does.
        /// </summary>
        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            var data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            dockablePanes[id.Guid] = data;
        }
    }

    /// <summary>
    /// The running session: the active document, the host application and the dockable panes.
    /// </summary>
    public class UIApplication
    {
        private readonly Dictionary<Guid, DockablePane> dockablePanes = new Dictionary<Guid, DockablePane>();

        /// <summary>
        /// Initializes a new instance of the <see cref="UIApplication"/> class.
        /// </summary>
        public UIApplication(Application application, UIDocument activeUIDocument)
        {
            Application = application;
            ActiveUIDocument = activeUIDocument;
        }

        /// <summary>
        /// Gets the host application.
        /// </summary>
        public Application Application { get; }

        /// <summary>
        /// Gets the active document, or null.
        /// </summary>
        public UIDocument ActiveUIDocument { get; }

        /// <summary>
        /// Gets the one pane kept for an id.
        /// </summary>
        public DockablePane GetDockablePane(DockablePaneId id)
        {
            if (!dockablePanes.TryGetValue(id.Guid, out DockablePane pane))
            {
                pane = new DockablePane();
                dockablePanes[id.Guid] = pane;
            }
            return pane;
        }

        /// <summary>
        /// The host's side: at idle, runs once each external event raised since the last idle.
        /// </summary>
        public void Idle()
        {
            var raised = new List<ExternalEvent>(ExternalEvent.Raised);
            ExternalEvent.Raised.Clear();
            foreach (var externalEvent in raised)
            {
                externalEvent.Handler.Execute(this);
            }
        }
    }

    /// <summary>
    /// A document as the user interface shows it.
    /// </summary>
    public class UIDocument
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UIDocument"/> class.
        /// </summary>
        public UIDocument(Document document)
        {
            Document = document;
        }

        /// <summary>
        /// Gets the document.
        /// </summary>
        public Document Document { get; }
    }

    /// <summary>
    /// Handles an external event when the host runs it.
    /// </summary>
    public interface IExternalEventHandler
    {
        /// <summary>
        /// Called by the host at idle after the event was raised.
        /// </summary>
        void Execute(UIApplication app);

        /// <summary>
        /// Gets the handler's name.
        /// </summary>
        string GetName();
    }

    /// <summary>
    /// An event that code outside the host's API context raises, for the host to run at idle.
    /// </summary>
    public class ExternalEvent
    {
        /// <summary>
        /// The events raised since the last idle, each once.
        /// </summary>
        internal static readonly List<ExternalEvent> Raised = new List<ExternalEvent>();

        private ExternalEvent(IExternalEventHandler handler)
        {
            Handler = handler;
        }

        /// <summary>
        /// Gets the handler that the host calls.
        /// </summary>
        internal IExternalEventHandler Handler { get; }

        /// <summary>
        /// Creates an external event for a handler.
        /// </summary>
        public static ExternalEvent Create(IExternalEventHandler handler)
        {
            return new ExternalEvent(handler);
        }

        /// <summary>
        /// Queues the event for the host's next idle; nothing runs now.
        /// </summary>
        public void Raise()
        {
            if (!Raised.Contains(this))
            {
                Raised.Add(this);
            }
        }
    }
}

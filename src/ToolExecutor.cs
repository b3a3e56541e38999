/*
 * Runs a tool inside Revit's API context instead of directly from the panel's UI event.
 * ExecuteTool stores the tool id and raises the shared external event. Revit later calls Execute,
 * which prepares ToolManager with the UIApplication, runs that tool and clears the id. Initialize
 * must run first to create the event; until then ExecuteTool only shows a dialog.
 */
using System.Windows;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PegBoard
{
    public class ToolExecutor : IExternalEventHandler
    {
        private string _toolId;
        private static ExternalEvent _externalEvent;
        private static ToolExecutor _instance;
        
        public static ToolExecutor Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ToolExecutor();
                }
                return _instance;
            }
        }
        
        private ToolExecutor()
        {
        }
        
        public static void Initialize()
        {
            if (_instance == null)
            {
                _instance = new ToolExecutor();
            }
            
            if (_externalEvent == null)
            {
                _externalEvent = ExternalEvent.Create(_instance);
            }
        }
        
        public void Execute(UIApplication app)
        {
            // An empty id means nothing is pending, so a raise with no stored tool does nothing.
            if (!string.IsNullOrEmpty(_toolId))
            {
                ToolManager.Initialize(app);
                ToolManager.ExecuteTool(_toolId);
                _toolId = null;
            }
        }
        
        public string GetName()
        {
            return "PegBoard Tool Executor";
        }
        
        public void ExecuteTool(string toolId)
        {
            if (_externalEvent == null)
            {
                TaskDialog.Show("PegBoard", "Tool executor not initialized. Please restart Revit.");
                return;
            }
            
            // Only one id is held, so a second call made before Execute runs replaces the first
            // id.
            _toolId = toolId;
            _externalEvent.Raise();
        }
    }
}

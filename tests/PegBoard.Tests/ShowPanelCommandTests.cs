/*
 * Checks that the panel command toggles the one dockable pane kept under
 * PegBoardApplication.PaneId: the first run shows it and the second hides it.
 */
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace PegBoard.Tests
{
    public class ShowPanelCommandTests
    {
        [Fact]
        public void Execute_ShowsThenHidesThePanel()
        {
            var command = (IExternalCommand)Assembly.Load("PegBoard").CreateInstance("PegBoard.Commands.ShowPanelCommand");
            // No active document is given, so the toggle must rely only on the session's panes.
            var uiApp = new UIApplication(new Application(), null);
            DockablePane pane = uiApp.GetDockablePane(PegBoardApplication.PaneId);
            string message = null;

            Assert.Equal(Result.Succeeded, command.Execute(new ExternalCommandData(uiApp), ref message, new ElementSet()));
            Assert.True(pane.IsShown());
            command.Execute(new ExternalCommandData(uiApp), ref message, new ElementSet());
            Assert.False(pane.IsShown());
        }
    }
}

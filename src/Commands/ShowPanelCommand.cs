using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace PegBoard.Commands
{
    /// <summary>
    /// The ribbon button's command: shows the PegBoard panel, or hides it when it is shown.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class ShowPanelCommand : IExternalCommand
    {
        /// <summary>
        /// Toggles the PegBoard dockable pane.
        /// </summary>
        /// <param name="commandData">What Revit hands the command</param>
        /// <param name="message">A message for Revit when the command fails</param>
        /// <param name="elements">Elements for Revit to highlight when the command fails</param>
        /// <returns>Return status of the command</returns>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            DockablePane pane = commandData.Application.GetDockablePane(PegBoardApplication.PaneId);
            if (pane.IsShown())
            {
                pane.Hide();
            }
            else
            {
                pane.Show();
            }

            return Result.Succeeded;
        }
    }
}

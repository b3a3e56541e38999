/*
 * Tests that ExecuteTool only queues a tool and that the tool runs at the session's next Idle. A
 * tool that succeeds is committed in a transaction. A failing or unknown tool is rolled back or
 * reported in a task dialog, and an error link is expected as well. Each test fills a Workspace
 * before loading tools.
 */
using System;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace PegBoard.Tests
{
    public class ToolExecutionTests
    {
        /// <summary>
        /// Prints the document title, host version and the token for 'service', joined by '|'; with
        /// no token in the store the last part prints as None.
        /// </summary>
        private const string ReportScript = "TaskDialog.Show('Report', '%s|%s|%s' % (doc.Title, app.VersionNumber, get_api_token('service')))";

        /// <summary>
        /// The document's title is only the path's file name, so every report shows Model.rvt.
        /// </summary>
        private static UIApplication Revit(string version)
        {
            return new UIApplication(new Application { VersionNumber = version }, new UIDocument(new Document("/models/Model.rvt")));
        }

        /// <summary>
        /// Tools are read only after setUp has written them, and the executor is initialized after
        /// loading, so each test's tools are the ones it wrote.
        /// </summary>
        private static Workspace Load(Action<Workspace> setUp)
        {
            var workspace = new Workspace();
            setUp(workspace);
            ToolManager.LoadToolsFromFilesystem();
            ToolExecutor.Initialize();
            return workspace;
        }

        [Fact]
        public void ExecuteTool_RunsOnlyTheLastRaisedToolAtIdleInACommittedTransaction()
        {
            using var workspace = Load(w =>
            {
                w.AddTool("first", "First", "TaskDialog.Show('First', 'ran')");
                w.AddTool("report", "Report", ReportScript);
                w.WriteStore(new { settings = new { apiTokens = new { service = "secret" } } });
            });
            UIApplication uiApp = Revit("2025");

            // Queuing prints nothing; dialogs and transactions appear only once Idle runs.
            Assert.Equal("", Workspace.Output(() =>
            {
                ToolExecutor.Instance.ExecuteTool("first");
                ToolExecutor.Instance.ExecuteTool("report");
            }));
            // Both tools were queued, yet the expected output has only report's dialog and commit,
            // so the later call replaces the pending tool.
            string output = Workspace.Output(uiApp.Idle);

            Assert.Equal(
                "[TaskDialog] Report: Model.rvt|2025|secret\nTransaction committed: PegBoard: Report\n",
                output.Replace("\r\n", "\n"));
        }

        [Fact]
        public void ExecuteTool_RollsBackAFailingToolAndReportsIt()
        {
            using var workspace = Load(w => w.AddTool("broken", "Broken", "raise Exception('boom')"));
            UIApplication uiApp = Revit("2025");

            // The same failure runs twice, first with no store file and then with an empty store,
            // and the error dialog text differs between the two.
            ToolExecutor.Instance.ExecuteTool("broken");
            string standalone = Workspace.Output(uiApp.Idle);
            workspace.WriteStore(new { });
            ToolExecutor.Instance.ExecuteTool("broken");
            string installed = Workspace.Output(uiApp.Idle);

            Assert.Contains("Transaction rolled back: PegBoard: Broken", standalone);
            Assert.Contains("[TaskDialog] Tool Execution Error: Error executing Broken:\n\nMessage: boom", standalone);
            Assert.Contains("Transaction rolled back: PegBoard: Broken", installed);
            Assert.Contains("[TaskDialog] Tool Execution Error: Tool: Broken", installed);
            // Exactly one link is expected across both runs, holding the tool id and the escaped
            // message followed by the host version line.
            Assert.Equal(
                new[] { "pegboard://error?tool=broken&error=" + Uri.EscapeDataString("Error executing Broken: boom\nRevit 2025") },
                workspace.WaitForLinks(1));
        }

        [Fact]
        public void ExecuteTool_ReportsAnUnknownTool()
        {
            using var workspace = Load(w => { });

            ToolExecutor.Instance.ExecuteTool("missing");
            string output = Workspace.Output(Revit("2024").Idle);

            Assert.Contains("[TaskDialog] PegBoard: Tool not found: missing", output);
            // "Tool not found: missing\nRevit 2024" escapes each space to %20, the colon to %3A
            // and the newline to %0A.
            Assert.Equal(
                new[] { "pegboard://error?tool=missing&error=Tool%20not%20found%3A%20missing%0ARevit%202024" },
                workspace.WaitForLinks(1));
        }

        [Fact]
        public void ExecuteTool_WithAnApplicationPutsTheEarlierOneBack()
        {
            using var workspace = Load(w => w.AddTool("report", "Report", ReportScript));
            ToolManager.Initialize(Revit("2024"));

            // The 2026 session applies to this call only; the next call without a session sees the
            // 2024 one again, and with no store the token is None.
            string given = Workspace.Output(() => ToolManager.ExecuteTool("report", Revit("2026")));
            string earlier = Workspace.Output(() => ToolManager.ExecuteTool("report"));

            Assert.Contains("Model.rvt|2026|None", given);
            Assert.Contains("Model.rvt|2024|None", earlier);
        }

        [Fact]
        public void OpenPegBoardApp_OpensTheAppLink()
        {
            using var workspace = new Workspace();

            ToolManager.OpenPegBoardApp();

            // With no arguments, the link opened is the bare scheme.
            Assert.Equal(new[] { "pegboard://" }, workspace.WaitForLinks(1));
        }
    }
}

/*
 * Tests how ToolManager reads tools from the workspace folder and store: which tools load, that a
 * missing Revit folder is created, how search filters tools, and how API tokens are read from the
 * store's settings.
 */
using System;
using System.IO;
using Xunit;

namespace PegBoard.Tests
{
    public class ToolManagerTests
    {
        [Fact]
        public void LoadToolsFromFilesystem_LoadsOnlyEnabledRevitToolsWithScripts()
        {
            using var workspace = new Workspace();
            workspace.AddTool("walls", "Walls", "pass");
            workspace.AddTool("rhino", "Rhino", "pass", softwareType: "rhino");
            workspace.AddTool("off", "Off", "pass");
            workspace.AddTool("empty", "Empty", null);
            // Of the four tools, rhino targets other software, off is disabled in toolStates and
            // empty has no script, so only walls should load.
            workspace.WriteStore(new { toolStates = new { off = new { isEnabled = false } } });

            Assert.True(ToolManager.LoadToolsFromFilesystem());

            Assert.Equal(new[] { "walls" }, ToolManager.GetTools().ConvertAll(t => t.Id));
        }

        [Fact]
        public void LoadToolsFromFilesystem_CreatesMissingRevitFolder()
        {
            using var workspace = new Workspace();

            // Loading still succeeds when the folder is absent; the folder is then created and
            // holds no tools.
            Assert.True(ToolManager.LoadToolsFromFilesystem());

            Assert.True(Directory.Exists(workspace.ToolsDir));
            Assert.Equal(0, ToolManager.ToolCount);
        }

        [Fact]
        public void GetTools_MatchesNameOrDescriptionCaseAside()
        {
            using var workspace = new Workspace();
            workspace.AddTool("walls", "Wall Tagger", "pass", "Tags walls");
            workspace.AddTool("rooms", "Rooms", "pass", "Renumbers ROOMS by level");
            workspace.AddTool("sheets", "Sheets", "pass", "Prints sheets");
            ToolManager.LoadToolsFromFilesystem();

            // Search ignores case and also checks descriptions, so "by Level" matches "Renumbers
            // ROOMS by level".
            Assert.Equal("walls", Assert.Single(ToolManager.GetTools("wall")).Id);
            Assert.Equal("rooms", Assert.Single(ToolManager.GetTools("by Level")).Id);
        }

        [Fact]
        public void GetApiToken_ReadsSettingsApiTokens()
        {
            using var workspace = new Workspace();
            // Without a store file, every token lookup gives null.
            Assert.Null(ToolManager.GetApiToken("service"));

            workspace.WriteStore(new { settings = new { apiTokens = new { service = "secret" } } });

            Assert.Equal("secret", ToolManager.GetApiToken("service"));
            Assert.Null(ToolManager.GetApiToken("other"));
        }
    }
}

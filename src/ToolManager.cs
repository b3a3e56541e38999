using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using IronPython.Hosting;
using Microsoft.Scripting.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PegBoard
{
    /// <summary>
    /// Manages tools for the PegBoard panel.
    /// </summary>
    public static class ToolManager
    {
        private static readonly Dictionary<string, Tool> Tools = new Dictionary<string, Tool>();
        private static string lastError = null;
        private static UIApplication uiApp = null;  // Store UIApplication reference for external event execution

        /// <summary>
        /// Gets the last error message from loading tools.
        /// </summary>
        public static string LastError => lastError;

        /// <summary>
        /// Initializes the tool manager with the UIApplication reference.
        /// Should be called when Revit starts.
        /// </summary>
        public static void Initialize(UIApplication app)
        {
            uiApp = app;
        }

        /// <summary>
        /// Gets the PegBoard data path (platform-specific).
        /// </summary>
        private static string GetPegBoardDataPath()
        {
            // On Windows, use the userData path
            // Typically: C:\Users\<username>\AppData\Roaming\com.pegboard
            string userPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            return Path.Combine(userPath, "AppData", "Roaming", "com.pegboard");
        }

        /// <summary>
        /// Gets the WorkSpaces directory path.
        /// </summary>
        private static string GetWorkspacesDir()
        {
            return Path.Combine(GetPegBoardDataPath(), "workspaces");
        }

        /// <summary>
        /// Gets the Revit tools directory path.
        /// </summary>
        public static string GetRevitToolsDir()
        {
            return Path.Combine(GetWorkspacesDir(), "revit");
        }

        /// <summary>
        /// Checks if PegBoard app is installed by looking for the data store.
        /// </summary>
        public static bool IsPegBoardAppInstalled()
        {
            string storeFile = Path.Combine(GetPegBoardDataPath(), ".pegboard-store.json");
            return File.Exists(storeFile);
        }

        /// <summary>
        /// Gets tool states from the PegBoard data store.
        /// </summary>
        public static Dictionary<string, JObject> GetToolStates()
        {
            string storeFile = Path.Combine(GetPegBoardDataPath(), ".pegboard-store.json");
            if (!File.Exists(storeFile))
            {
                return new Dictionary<string, JObject>();
            }

            try
            {
                string json = File.ReadAllText(storeFile, Encoding.UTF8);
                var data = JObject.Parse(json);
                if (data["toolStates"] != null)
                {
                    return JsonConvert.DeserializeObject<Dictionary<string, JObject>>(data["toolStates"].ToString());
                }
                return new Dictionary<string, JObject>();
            }
            catch (Exception)
            {
                return new Dictionary<string, JObject>();
            }
        }

        /// <summary>
        /// Gets an API token from the PegBoard data store.
        ///
        /// Tokens are stored in settings.apiTokens in .pegboard-store.json
        /// and can be accessed by external tools.
        ///
        /// Args:
        ///     key (str): The name of the API token to retrieve
        ///
        /// Returns:
        ///     str: The API token value, or None if not found
        ///
        /// Example:
        ///     # In your tool.py file executed by PegBoard:
        ///     api_key = get_api_token('gemini_api_key')
        ///     if api_key:
        ///         # Use the token in your API calls
        ///         headers = {'x-goog-api-key': api_key}
        /// </summary>
        public static string GetApiToken(string key)
        {
            string storeFile = Path.Combine(GetPegBoardDataPath(), ".pegboard-store.json");
            if (!File.Exists(storeFile))
            {
                return null;
            }

            try
            {
                string json = File.ReadAllText(storeFile, Encoding.UTF8);
                var data = JObject.Parse(json);
                if (data["settings"] != null)
                {
                    var settings = data["settings"] as JObject;
                    if (settings != null && settings["apiTokens"] != null)
                    {
                        var apiTokens = settings["apiTokens"] as JObject;
                        if (apiTokens != null && apiTokens[key] != null)
                        {
                            return apiTokens[key].ToString();
                        }
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Checks if workspaces directory exists.
        /// </summary>
        public static bool WorkspacesExist()
        {
            return Directory.Exists(GetWorkspacesDir());
        }

        /// <summary>
        /// Loads tools from the filesystem.
        /// </summary>
        /// <returns>True if tools were loaded successfully.</returns>
        public static bool LoadToolsFromFilesystem()
        {
            Tools.Clear();
            lastError = null;

            string toolsDir = GetRevitToolsDir();
            if (!Directory.Exists(toolsDir))
            {
                // Create the directory if it doesn't exist
                try
                {
                    Directory.CreateDirectory(toolsDir);
                }
                catch (Exception ex)
                {
                    lastError = $"Failed to create tools directory: {ex.Message}";
                    return false;
                }
                lastError = "No Revit tools directory found - created new directory";
                return true;
            }

            try
            {
                var toolStates = GetToolStates();
                var toolDirs = Directory.GetDirectories(toolsDir);

                foreach (var toolDir in toolDirs)
                {
                    string metadataFile = Path.Combine(toolDir, "metadata.json");
                    if (File.Exists(metadataFile))
                    {
                        try
                        {
                            string json = File.ReadAllText(metadataFile, Encoding.UTF8);
                            var metadata = JsonConvert.DeserializeObject<ToolMetadata>(json);

                            if (metadata == null || metadata.SoftwareType != "revit")
                            {
                                continue;
                            }

                            // Check if tool is enabled
                            bool isEnabled = true;
                            if (toolStates.ContainsKey(metadata.Id))
                            {
                                var toolState = toolStates[metadata.Id];
                                if (toolState["isEnabled"] != null)
                                {
                                    isEnabled = toolState.Value<bool>("isEnabled");
                                }
                            }

                            if (!isEnabled)
                            {
                                continue;
                            }

                            // Parse date
                            DateTime updatedAt = DateTime.Now;
                            if (DateTime.TryParse(metadata.UpdatedAt, out DateTime parsed))
                            {
                                updatedAt = parsed.ToLocalTime();
                            }

                            var tool = new Tool(
                                metadata.Id,
                                metadata.Name ?? "Untitled Tool",
                                metadata.Description ?? "",
                                updatedAt,
                                toolDir
                            );

                            if (tool.Exists() && !string.IsNullOrEmpty(metadata.Id))
                            {
                                Tools[metadata.Id] = tool;
                            }
                        }
                        catch (Exception)
                        {
                            // Skip this tool if there's an error reading metadata
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
                TaskDialog.Show("PegBoard Error", "Error loading tools: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Gets all loaded tools as a list.
        /// </summary>
        /// <param name="filter">Optional search filter.</param>
        /// <returns>List of tools.</returns>
        public static List<Tool> GetTools(string filter = null)
        {
            if (string.IsNullOrEmpty(filter))
            {
                return new List<Tool>(Tools.Values);
            }

            filter = filter.ToLower();
            var filtered = new List<Tool>();
            foreach (var tool in Tools.Values)
            {
                if (tool.Name.ToLower().Contains(filter) ||
                    tool.Description.ToLower().Contains(filter))
                {
                    filtered.Add(tool);
                }
            }
            return filtered;
        }

        /// <summary>
        /// Gets a tool by ID.
        /// </summary>
        /// <param name="id">Tool ID.</param>
        /// <returns>The tool, or null if not found.</returns>
        public static Tool GetTool(string id)
        {
            return Tools.TryGetValue(id, out Tool tool) ? tool : null;
        }

        /// <summary>
        /// Gets the number of loaded tools.
        /// </summary>
        public static int ToolCount => Tools.Count;

        /// <summary>
        /// Executes a tool by its ID.
        ///
        /// The tool script has access to the following variables:
        /// - doc / uidoc / app: Revit application, document, and UI document
        /// - get_api_token(key): Function to retrieve API tokens from PegBoard store
        ///
        /// Example tool.py that uses an API token:
        ///   api_key = get_api_token('gemini_api_key')
        ///   if not api_key:
        ///       TaskDialog.Show('Error', 'Please add your Gemini API key.')
        ///   else:
        ///       # Use the API key in your API calls
        ///       headers = {'x-goog-api-key': api_key}
        /// </summary>
        /// <param name="toolId">The tool ID.</param>
        /// <param name="app">The UIApplication to use for this execution.</param>
        /// <returns>True if execution succeeded.</returns>
        public static bool ExecuteTool(string toolId, UIApplication app)
        {
            UIApplication prev = ToolManager.uiApp;
            ToolManager.uiApp = app;
            try
            {
                return ExecuteTool(toolId);
            }
            finally
            {
                ToolManager.uiApp = prev;
            }
        }

        /// <summary>
        /// Executes a tool by its ID using the initialized uiApp.
        /// </summary>
        /// <param name="toolId">The tool ID.</param>
        /// <returns>True if execution succeeded.</returns>
        public static bool ExecuteTool(string toolId)
        {
            Tool tool = GetTool(toolId);
            if (tool == null)
            {
                string errorMsg = $"Tool not found: {toolId}";
                TaskDialog.Show("PegBoard", errorMsg);
                SendErrorToPegBoard(toolId, "Unknown Tool", errorMsg);
                return false;
            }

            if (!tool.Exists())
            {
                string errorMsg = $"Tool file not found: {tool.FilePath}";
                TaskDialog.Show("PegBoard", errorMsg);
                SendErrorToPegBoard(toolId, tool.Name, errorMsg);
                return false;
            }

            if (uiApp == null)
            {
                TaskDialog.Show("PegBoard", "Revit application not initialized. " +
                    "Please use the Execute Tool command from the ribbon.");
                return false;
            }

            // Get document and UIDocument from active document
            Document doc = null;
            UIDocument uidoc = null;
            if (uiApp.ActiveUIDocument != null)
            {
                uidoc = uiApp.ActiveUIDocument;
                doc = uidoc.Document;
            }

            // Create a transaction for making changes
            Transaction trans = null;

            try
            {
                // Read tool content
                string toolContent = File.ReadAllText(tool.FilePath);

                // Prepare IronPython environment
                var engine = Python.CreateEngine();
                var scope = engine.CreateScope();

                // Expose the Revit application as __revit__
                var builtin = Python.GetBuiltinModule(engine);
                builtin.SetVariable("__revit__", uiApp);
                scope.SetVariable("__revit__", uiApp);

                // Set __file__ and __name__ to match what the module loader would set
                // This is critical for tools that try to detect how they're being loaded
                scope.SetVariable("__file__", tool.FilePath ?? "<unknown>");
                scope.SetVariable("__name__", "__main__");

                // Set variables first (before imports) so they're available to tools
                if (doc != null)
                {
                    scope.SetVariable("doc", doc);
                }
                if (uidoc != null)
                {
                    scope.SetVariable("uidoc", uidoc);
                }
                scope.SetVariable("uiapp", uiApp);
                scope.SetVariable("app", uiApp.Application);  // Also provide as 'app' for convenience

                // Import common Revit namespaces
                // Note: Variables must be set BEFORE imports so tools can access them
                engine.Execute(@"
import clr
clr.AddReference('RevitAPI')
clr.AddReference('RevitAPIUI')
from Autodesk.Revit.DB import *
from Autodesk.Revit.UI import *

# Initialize variables that may be None if not provided by C#
doc = globals().get('doc', None)
uidoc = globals().get('uidoc', None)
__commanddata__ = None
__elements__ = None

# Helper function to retrieve API tokens from PegBoard store
def get_api_token(key):
    '''
    Retrieve an API token from .pegboard-store.json

    Args:
        key (str): The name of the API token to retrieve

    Returns:
        str or None: The API token value, or None if not found

    Example:
        token = get_api_token('gemini_api_key')
        if token:
            # Use the token in your API call
            pass
    '''
    import clr
    clr.AddReference('PegBoard')
    from PegBoard import ToolManager
    return ToolManager.GetApiToken(key)
", scope);

                // Start transaction for making changes
                if (doc != null)
                {
                    trans = new Transaction(doc, $"PegBoard: {tool.Name}");
                    trans.Start();
                }

                // Execute the tool script
                engine.Execute(toolContent, scope);

                // Commit transaction if making changes
                if (trans != null && trans.GetStatus() == TransactionStatus.Started)
                {
                    trans.Commit();
                }

                return true;
            }
            catch (Exception ex)
            {
                // Rollback transaction if error occurred
                if (trans != null && trans.GetStatus() == TransactionStatus.Started)
                {
                    trans.RollBack();
                }

                string errorMsg = $"Error executing {tool.Name}: {ex.Message}";
                string detailedError = $"Error executing {tool.Name}:\n\nMessage: {ex.Message}\n\nType: {ex.GetType().Name}\n\nStack Trace:\n{ex.StackTrace}";

                // Send error to PegBoard app for assistance
                if (IsPegBoardAppInstalled())
                {
                    SendErrorToPegBoard(toolId, tool.Name, errorMsg);
                }
                else
                {
                    TaskDialog.Show("Tool Execution Error", detailedError);
                }

                return false;
            }
            finally
            {
                trans?.Dispose();
            }
        }

        /// <summary>
        /// Sends error details to PegBoard app for assisted error resolution.
        /// Opens dialog in PegBoard where user can view error before sending.
        /// </summary>
        private static void SendErrorToPegBoard(string toolId, string toolName, string errorMessage)
        {
            try
            {
                // Show Revit dialog
                TaskDialogResult result = ShowErrorDialog(toolName, errorMessage);

                if (result == TaskDialogResult.Ok)
                {
                    string revitVersion = uiApp?.Application?.VersionNumber ?? "Unknown";
                    string environmentInfo = errorMessage + $"\nRevit {revitVersion}";
                    var queryParams = new StringBuilder();
                    queryParams.Append($"tool={Uri.EscapeDataString(toolId)}");
                    queryParams.Append($"&error={Uri.EscapeDataString(environmentInfo)}");

                    string deepLink = $"pegboard://error?{queryParams}";

                    // Open PegBoard, which shows the error for the user to review
                    Process.Start(new ProcessStartInfo
                    {
                        FileName = deepLink,
                        UseShellExecute = true
                    });
                }
            }
            catch (Exception deepLinkEx)
            {
                TaskDialog.Show("PegBoard", $"Could not send error to PegBoard app: {deepLinkEx.Message}");
            }
        }

        /// <summary>
        /// Shows error dialog with PegBoard integration.
        /// </summary>
        private static TaskDialogResult ShowErrorDialog(string toolName, string errorMessage)
        {
            var dialog = new TaskDialog("Tool Execution Error");
            dialog.MainInstruction = $"Tool: {toolName}";
            dialog.MainContent = $"Error Details:\n{errorMessage}\n\nClick 'OK' to send error details to PegBoard for help";
            dialog.CommonButtons = TaskDialogCommonButtons.Ok | TaskDialogCommonButtons.Cancel;
            dialog.DefaultButton = TaskDialogResult.Ok;
            return dialog.Show();
        }

        /// <summary>
        /// Opens PegBoard app via protocol handler.
        /// </summary>
        public static void OpenPegBoardApp()
        {
            try
            {
                Process.Start(new ProcessStartInfo
                {
                    FileName = "pegboard://",
                    UseShellExecute = true
                });
            }
            catch (Exception ex)
            {
                TaskDialog.Show("PegBoard", $"Could not open PegBoard app: {ex.Message}");
            }
        }

        /// <summary>
        /// Gets the file path for a tool.
        /// </summary>
        /// <param name="toolId">The tool ID.</param>
        /// <returns>The file path to tool.py.</returns>
        public static string GetToolPath(string toolId)
        {
            string toolsDir = GetRevitToolsDir();
            return Path.Combine(toolsDir, toolId, "tool.py");
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;

namespace PegBoard
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class PegBoardApplication : IExternalApplication
    {
        // Class-level variable to store application reference
        private static UIControlledApplication application;

        // Store assembly path for ShowDialog function
        private static string assemblyPath;

        /// <summary>
        /// The Revit UI controlled application
        /// </summary>
        public static UIControlledApplication Application => application;

        /// <summary>
        /// The path to the PegBoard assembly
        /// </summary>
        public static string AssemblyPath => assemblyPath;

        /// <summary>
        /// Execute will be called when Revit starts up.
        /// Creates the PegBoard ribbon panel and its DLL-based button.
        /// </summary>
        /// <param name="app">Instance of the Revit application</param>
        /// <returns>Return status of the application</returns>
        public Result OnStartup(UIControlledApplication app)
        {
            // Store references
            application = app;
            assemblyPath = Assembly.GetExecutingAssembly().Location;

            try
            {
                // Create ribbon panel with DLL command (direct panel launch)
                RibbonPanel dllPanel = app.CreateRibbonPanel("PegBoard");
                PushButtonData dllButtonData = new PushButtonData(
                    "ShowPanelCommand",
                    "PegBoard",
                    assemblyPath,
                    "PegBoard.Commands.ShowPanelCommand"
                );
                dllButtonData.LargeImage = GetEmbeddedImage("pegboard.png");
                dllButtonData.Image = GetEmbeddedImage("pegboard.png");
                dllButtonData.ToolTip = "PegBoard Tools";
                dllButtonData.LongDescription = "Show/Hide the PegBoard tools panel";
                dllPanel.AddItem(dllButtonData);

                // Register dockable pane
                RegisterDockablePane(app);

                ToolExecutor.Initialize();

                // Subscribe to document opened event to load tools
                app.ControlledApplication.DocumentOpened +=
                    new EventHandler<DocumentOpenedEventArgs>(OnDocumentOpened);

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                TaskDialog.Show("PegBoard Error", "Failed to initialize: " + ex.Message);
                return Result.Failed;
            }
        }

        /// <summary>
        /// Registers the dockable pane for PegBoard
        /// </summary>
        private void RegisterDockablePane(UIControlledApplication app)
        {
            try
            {
                // Register the pane with a provider
                PegBoardPaneProvider provider = new PegBoardPaneProvider();
                app.RegisterDockablePane(PaneId, "PegBoard", provider);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("PegBoard", "Failed to register dockable pane: " + ex.Message);
            }
        }

        /// <summary>
        /// Called when a document is opened - loads tools from filesystem
        /// </summary>
        private void OnDocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            // Load tools from filesystem
            if (ToolManager.WorkspacesExist() && ToolManager.ToolCount == 0)
            {
                ToolManager.LoadToolsFromFilesystem();
            }
        }


        /// <summary>
        /// Retrieves the embedded PegBoard image from app resources
        /// </summary>
        /// <param name="imageName">Name of the image file (e.g., "pegboard.png")</param>
        /// <returns>BitmapImage from embedded resources or Revit fallback, or null if not found</returns>
        private BitmapImage GetEmbeddedImage(string imageName)
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                string resourceName = "PegBoard.Resources.pegboard.png";

                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                {
                    if (stream != null)
                    {
                        BitmapImage image = new BitmapImage();
                        image.BeginInit();
                        image.CacheOption = BitmapCacheOption.OnLoad;
                        image.StreamSource = stream;
                        image.EndInit();
                        image.Freeze();
                        return image;
                    }
                }

                // Fallback: Use Revit's built-in About icon from RevitAPIUI assembly pack URI
                BitmapImage revitIcon = new BitmapImage();
                revitIcon.BeginInit();
                revitIcon.UriSource = new Uri("pack://application:,,,/RevitAPIUI;component/Images/RibbonItems/About-16x16.png");
                revitIcon.EndInit();
                return revitIcon;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Execute will be called once when Revit closes.
        /// No cleanup needed.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// Pane ID constants
        /// </summary>
        public static DockablePaneId PaneId = new DockablePaneId(new Guid("D7F8E9A0-1B2C-4D5E-6F7A-8B9C0D1E2F3A"));
    }

    /// <summary>
    /// Dockable pane provider for PegBoard panel
    /// </summary>
    public class PegBoardPaneProvider : IDockablePaneProvider
    {
        public void SetupDockablePane(DockablePaneProviderData data)
        {
            // Set the framework element (the WPF panel)
            data.FrameworkElement = new PegBoard.UI.PegBoardPanel();

            // Set initial state - docked on the right
            data.InitialState = new DockablePaneState();
            data.InitialState.DockPosition = DockPosition.Right;
        }
    }
}

/*
 * Code-behind for the tool list panel. It gets tools from ToolManager, wraps them in ToolViewModel
 * rows for ToolsList, and keeps StatusLabel in step with counts and errors. The panel is its own
 * DataContext, so each row template can reach ShowDetails through its UserControl ancestor and
 * switch between the detailed and compact layouts. Run buttons pass their tool id to ToolExecutor.
 * Width changes shorten the two top button labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace PegBoard.UI
{
    public partial class PegBoardPanel : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Replaced on every list update, and ItemsSource is pointed at the new list, so the rows
        /// never need change notification.
        /// </summary>
        private List<ToolViewModel> toolViewModels;
        
        /// <summary>
        /// Both row layouts bind to this. True shows name, description and Run, while false shows
        /// only name and Run. PropertyChanged is what makes existing rows switch.
        /// </summary>
        public bool ShowDetails
        {
            get { return _showDetails; }
            set
            {
                _showDetails = value;
                OnPropertyChanged("ShowDetails");
                UpdateToggleButton();
            }
        }
        /// <summary>
        /// Starts true, which matches the XAML default of "▲" and "Hide details" on the toggle
        /// button.
        /// </summary>
        private bool _showDetails = true;
        
        public PegBoardPanel()
        {
            InitializeComponent();
            // Needed for the template's DataContext.ShowDetails bindings, which resolve through
            // the UserControl.
            DataContext = this;
            LoadTools();
            
            SizeChanged += PegBoardPanel_SizeChanged;
            
            // ActualWidth is still zero during construction, so the first label fit waits for
            // Loaded.
            Loaded += (s, e) => UpdateButtonText();
        }
        
        private void LoadTools()
        {
            try
            {
                // Disk is read only when ToolManager holds no tools, so the panel reuses tools
                // already loaded. Reload forces a fresh read.
                if (ToolManager.ToolCount == 0)
                {
                    ToolManager.LoadToolsFromFilesystem();
                }
                
                UpdateToolsList();
                
                // Runs after UpdateToolsList, so this message replaces the count text.
                if (!ToolManager.IsPegBoardAppInstalled())
                {
                    StatusLabel.Text = "Standalone mode - save tools to workspace folder";
                }
            }
            catch (Exception ex)
            {
                StatusLabel.Text = $"Error: {ex.Message}";
            }
        }
        
        /// <summary>
        /// A null or empty filter lists every tool. The plural depends on the total, not the shown
        /// count. For example, 3 matches of 10 gives "Showing 3 of 10 tools", and 1 of 1 gives
        /// "Showing 1 of 1 tool".
        /// </summary>
        private void UpdateToolsList(string filter = null)
        {
            var tools = ToolManager.GetTools(filter);
            toolViewModels = tools.Select(t => new ToolViewModel(t)).ToList();
            ToolsList.ItemsSource = toolViewModels;
            
            var totalCount = ToolManager.ToolCount;
            var showingCount = tools.Count;
            
            if (string.IsNullOrEmpty(filter))
            {
                StatusLabel.Text = $"{totalCount} tool{(totalCount != 1 ? "s" : "")} loaded";
            }
            else
            {
                StatusLabel.Text = $"Showing {showingCount} of {totalCount} tool{(totalCount != 1 ? "s" : "")}";
            }
        }
        
        private void ReloadButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ToolManager.LoadToolsFromFilesystem())
                {
                    UpdateToolsList(SearchBox.Text);
                    // Replaces the count text set just above.
                    StatusLabel.Text = $"Reloaded {ToolManager.ToolCount} tool{(ToolManager.ToolCount != 1 ? "s" : "")}";
                }
                else
                {
                    // When the load returns false, the list shown before stays as it was.
                    StatusLabel.Text = "Failed to reload tools. Check if workspaces exist.";
                }
            }
            catch (Exception ex)
            {
                StatusLabel.Text = $"Reload error: {ex.Message}";
            }
        }
        
        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            // Without the companion app, the tools folder opens instead. UseShellExecute lets the
            // shell open a directory path.
            if (ToolManager.IsPegBoardAppInstalled())
            {
                ToolManager.OpenPegBoardApp();
            }
            else
            {
                try
                {
                    var toolsDir = ToolManager.GetRevitToolsDir();
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                    {
                        FileName = toolsDir,
                        UseShellExecute = true
                    });
                }
                catch (Exception ex)
                {
                    StatusLabel.Text = $"Failed to open folder: {ex.Message}";
                }
            }
        }
        
        private void SearchBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Fires on every keystroke, and each change queries ToolManager again and rebuilds
            // every row.
            UpdateToolsList(SearchBox.Text);
        }
        
        private void ToggleViewButton_Click(object sender, RoutedEventArgs e)
        {
            ShowDetails = !ShowDetails;
        }
        
        private void UpdateToggleButton()
        {
            // Guards against calls made before the named button exists.
            if (ToggleViewButton != null)
            {
                ToggleViewButton.Content = ShowDetails ? "▲" : "▼";
                ToggleViewButton.ToolTip = ShowDetails ? "Hide details" : "Show details";
            }
        }
        
        private void RunButton_Click(object sender, RoutedEventArgs e)
        {
            // The Tag holds the tool Id bound in the template. Both Run buttons, detailed and
            // compact, share this handler.
            var button = sender as Button;
            var toolId = button?.Tag as string;
            
            if (!string.IsNullOrEmpty(toolId) && button != null)
            {
                var originalContent = button.Content;
                try
                {
                    // ExecuteTool only stores the id and raises the event, then returns before the
                    // tool runs. The finally block restores the button straight away, so
                    // "Running..." shows only for the length of this call.
                    button.IsEnabled = false;
                    button.Content = "Running...";
                    ToolExecutor.Instance.ExecuteTool(toolId);
                }
                finally
                {
                    button.IsEnabled = true;
                    button.Content = originalContent;
                }
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// CallerMemberName fills in the name when it is left out, while ShowDetails passes its
        /// name explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        private void PegBoardPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateButtonText();
        }
        
        private void UpdateButtonText()
        {
            if (ReloadButton == null || EditButton == null)
                return;
                
            // Below 280 wide the labels shorten to "Reload" and "Edit", and the full names move to
            // tooltips. At 280 or wider the full labels return and the tooltips are cleared.
            bool isNarrow = ActualWidth < 280;
            
            // These casts rely on each button's content being a single TextBlock, as in the XAML.
            // Other content would throw here.
            var reloadTextBlock = (TextBlock)ReloadButton.Content;
            var editTextBlock = (TextBlock)EditButton.Content;
            
            if (isNarrow)
            {
                reloadTextBlock.Text = "Reload";
                editTextBlock.Text = "Edit";
                
                ReloadButton.ToolTip = "Reload Tools";
                EditButton.ToolTip = "Edit Tools";
            }
            else
            {
                reloadTextBlock.Text = "Reload Tools";
                editTextBlock.Text = "Edit Tools";
                
                ReloadButton.ToolTip = null;
                EditButton.ToolTip = null;
            }
        }
    }
}

namespace PegBoard.UI
{
    /// <summary>
    /// View model for tool list items.
    /// </summary>
    public class ToolViewModel
    {
        /// <summary>
        /// Gets or sets the tool ID.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the tool name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the tool description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the last updated time display.
        /// </summary>
        public string UpdatedTime { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolViewModel"/> class.
        /// </summary>
        /// <param name="tool">The tool to wrap.</param>
        public ToolViewModel(Tool tool)
        {
            Id = tool.Id;
            Name = tool.Name;
            Description = tool.Description;
            UpdatedTime = $"Updated: {tool.UpdatedAt:yyyy-MM-dd HH:mm}";
        }
    }
}

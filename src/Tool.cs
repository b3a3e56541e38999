using System;
using System.IO;
using Autodesk.Revit.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PegBoard
{
    /// <summary>
    /// Represents a PegBoard tool with metadata.
    /// </summary>
    public class Tool
    {
        /// <summary>
        /// Gets or sets the unique identifier of the tool.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the display name of the tool.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of the tool.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the last updated date of the tool.
        /// </summary>
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Gets the full path to the tool's Python file.
        /// </summary>
        public string FilePath { get; private set; }

        /// <summary>
        /// Gets the workspaces directory path.
        /// </summary>
        public string WorkspacesDir { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Tool"/> class.
        /// </summary>
        /// <param name="id">The unique identifier.</param>
        /// <param name="name">The display name.</param>
        /// <param name="description">The description.</param>
        /// <param name="updatedAt">The last updated date.</param>
        /// <param name="toolDirectory">The tool directory path.</param>
        public Tool(string id, string name, string description, DateTime updatedAt, string toolDirectory)
        {
            Id = id;
            Name = name;
            Description = description;
            UpdatedAt = updatedAt;
            WorkspacesDir = Path.GetDirectoryName(Path.GetDirectoryName(toolDirectory));
            FilePath = Path.Combine(toolDirectory, "tool.py");
        }

        /// <summary>
        /// Checks if the tool file exists.
        /// </summary>
        /// <returns>True if the file exists.</returns>
        public bool Exists()
        {
            return File.Exists(FilePath);
        }

        /// <summary>
        /// Gets the relative time since last update.
        /// </summary>
        /// <returns>A human-readable relative time string.</returns>
        public string GetRelativeTime()
        {
            TimeSpan diff = DateTime.Now - UpdatedAt;

            if (diff.TotalSeconds < 60)
                return "just now";
            if (diff.TotalMinutes < 60)
            {
                int mins = (int)diff.TotalMinutes;
                return $"{mins} {(mins == 1 ? "minute" : "minutes")} ago";
            }
            if (diff.TotalHours < 24)
            {
                int hours = (int)diff.TotalHours;
                return $"{hours} {(hours == 1 ? "hour" : "hours")} ago";
            }
            if (diff.TotalDays < 30)
            {
                int days = (int)diff.TotalDays;
                return $"{days} {(days == 1 ? "day" : "days")} ago";
            }
            if (diff.TotalDays < 365)
            {
                int months = (int)(diff.TotalDays / 30);
                return $"{months} {(months == 1 ? "month" : "months")} ago";
            }

            int years = (int)(diff.TotalDays / 365);
            return $"{years} {(years == 1 ? "year" : "years")} ago";
        }
    }

    /// <summary>
    /// Tool metadata from filesystem.
    /// </summary>
    public class ToolMetadata
    {
        /// <summary>
        /// Gets or sets the tool identifier.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the display name of the tool.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description of the tool.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the author of the tool.
        /// </summary>
        [JsonProperty("author")]
        public string Author { get; set; }

        /// <summary>
        /// Gets or sets the software type (e.g., revit).
        /// </summary>
        [JsonProperty("software_type")]
        public string SoftwareType { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        [JsonProperty("created_at")]
        public string CreatedAt { get; set; }

        /// <summary>
        /// Gets or sets the last update date.
        /// </summary>
        [JsonProperty("updated_at")]
        public string UpdatedAt { get; set; }
    }
}

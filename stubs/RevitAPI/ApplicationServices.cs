// Stands in for Revit's API (RevitAPI.dll): Revit, the CAD host program, can't be had here.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>
    /// The host application as a running session sees it.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// Gets or sets the host's version number, such as "2025"; the host sets it.
        /// </summary>
        public string VersionNumber { get; set; }
    }

    /// <summary>
    /// The host application as an add-in sees it while it starts.
    /// </summary>
    public class ControlledApplication
    {
        /// <summary>
        /// Raised when the host has opened a document.
        /// </summary>
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;

        /// <summary>
        /// The host's side: opens the document at a path and raises DocumentOpened.
        /// </summary>
        public Document OpenDocumentFile(string pathName)
        {
            var document = new Document(pathName);
            DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(document));
            return document;
        }
    }
}

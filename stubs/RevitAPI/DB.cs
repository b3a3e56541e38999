// Stands in for Revit's API (RevitAPI.dll): Revit, the CAD host program, can't be had here.
using System;
using System.IO;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// A model document that the host has opened.
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Document"/> class for the file at a path.
        /// </summary>
        public Document(string pathName)
        {
            Title = Path.GetFileName(pathName);
        }

        /// <summary>
        /// Gets the document's title, its file name.
        /// </summary>
        public string Title { get; }
    }

    /// <summary>
    /// A set of elements handed to an external command.
    /// </summary>
    public class ElementSet
    {
    }

    /// <summary>
    /// The state of a transaction.
    /// </summary>
    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        Committed,
        RolledBack
    }

    /// <summary>
    /// A named change to a document, kept by Commit or undone by RollBack.
    /// Each commit and roll-back is written to standard output.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly string name;
        private TransactionStatus status = TransactionStatus.Uninitialized;

        /// <summary>
        /// Initializes a new instance of the <see cref="Transaction"/> class.
        /// </summary>
        public Transaction(Document document, string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Starts the transaction.
        /// </summary>
        public TransactionStatus Start()
        {
            status = TransactionStatus.Started;
            return status;
        }

        /// <summary>
        /// Keeps the changes made since Start.
        /// </summary>
        public TransactionStatus Commit()
        {
            status = TransactionStatus.Committed;
            Console.WriteLine($"Transaction committed: {name}");
            return status;
        }

        /// <summary>
        /// Undoes the changes made since Start.
        /// </summary>
        public TransactionStatus RollBack()
        {
            status = TransactionStatus.RolledBack;
            Console.WriteLine($"Transaction rolled back: {name}");
            return status;
        }

        /// <summary>
        /// Gets the transaction's state.
        /// </summary>
        public TransactionStatus GetStatus()
        {
            return status;
        }

        /// <summary>
        /// Releases the transaction.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

namespace Autodesk.Revit.DB.Events
{
    /// <summary>
    /// Data of the event raised when the host has opened a document.
    /// </summary>
    public class DocumentOpenedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentOpenedEventArgs"/> class.
        /// </summary>
        public DocumentOpenedEventArgs(Document document)
        {
            Document = document;
        }

        /// <summary>
        /// Gets the opened document.
        /// </summary>
        public Document Document { get; }
    }
}

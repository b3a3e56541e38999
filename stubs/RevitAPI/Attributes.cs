// Stands in for Revit's API (RevitAPI.dll): Revit, the CAD host program, can't be had here.
using System;

namespace Autodesk.Revit.Attributes
{
    /// <summary>
    /// How the host handles transactions for an external command or application.
    /// </summary>
    public enum TransactionMode
    {
        Manual
    }

    /// <summary>
    /// How the host regenerates the model after an external command or application.
    /// </summary>
    public enum RegenerationOption
    {
        Manual
    }

    /// <summary>
    /// Marks the transaction mode of an external command or application.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransactionAttribute"/> class.
        /// </summary>
        public TransactionAttribute(TransactionMode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// Gets the transaction mode.
        /// </summary>
        public TransactionMode Mode { get; }
    }

    /// <summary>
    /// Marks the regeneration option of an external command or application.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RegenerationAttribute"/> class.
        /// </summary>
        public RegenerationAttribute(RegenerationOption option)
        {
            Option = option;
        }

        /// <summary>
        /// Gets the regeneration option.
        /// </summary>
        public RegenerationOption Option { get; }
    }
}

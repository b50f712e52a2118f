using System;
using SuperSverker;
using BulkParser;

namespace SuperSverker.logic.Report
{
    /// <summary>
    /// Delegate method that create one certain kind of Section object
    /// </summary>
    public delegate TransferableSection CreateTransferableSection();

    /// <summary>
    /// Reads or writes an object's fields in one section, so the same code serves both load and
    /// save.
    /// </summary>
    public delegate void TransferMethod(Section sec);

    /// <summary>
    /// Implemented by classes that read and write their fields in a Section.
    /// </summary>
    public interface TransferableSection
    {
        void Transfer(Section s);
    }

    /// <summary>
    /// A special method used by lists of classes with identical methods,whith different labels for method call
    /// </summary>
    /// <param name="sec"></param>
    /// <param name="label"></param>
    public delegate void ListTransferMethod(Section sec, string label);

    /// <summary>
    /// A set of Transfermethods for recording settings and result
    /// </summary>
    public interface RecSettings : TransferableSection
    {
        bool Equals(RecSettings r);
    }

    /// <summary>
    /// The result section of a recording (StorableResult, or an instrument's own from
    /// RecSectionFactory)
    /// </summary>
    public interface RecResult : TransferableSection
    {
    }

    /// <summary>
    /// The event section of a recording (StorableEventResult by default)
    /// </summary>
    public interface RecEventResult : TransferableSection
    {
    }

}

/*
 * Ties stored documents to applications: an ApplicationAttachment reaches its document through the
 * reference "Attachment", and an Attachment holds the document's key and its id.
 * Application.GroupAddAttachments copies ApplicationAttachment records from one application to
 * another.
 */
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// A document attached to an application.
    /// </summary>
    public interface IApplicationAttachment
    {
        Attachment Attachment { get; }
    }

    public class ApplicationAttachment : CDRComponent, IApplicationAttachment
    {
        public Attachment Attachment
        {
            get { return Ref<Attachment>("Attachment"); }
        }
    }

    /// <summary>A stored document, known by its id.</summary>
    public class Attachment : CDRComponent
    {
        /// <summary>
        /// The key is the component's primary key.
        /// </summary>
        public int AttachmentKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public string AttachmentID
        {
            get { return GetValue<string>("AttachmentID"); }
            set { SetValue("AttachmentID", value); }
        }
    }
}

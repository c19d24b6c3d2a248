using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// The kind of work of a Use application (e.g. "NEW"), identified by its code.
    /// </summary>
    public interface IWorkType
    {
        string Code { get; set; }
        Result Load();
    }

    public class WorkType : Component, IWorkType
    {
        public string Code
        {
            get { return GetValue<string>("Code"); }
            set { SetValue("Code", value); }
        }

        /// <summary>Loads the row of the code set in Code.</summary>
        public Result Load()
        {
            return LoadBy("Code");
        }
    }
}

using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// The priority of a Use application (e.g. "HIGH"), identified by its code.
    /// </summary>
    public interface IPriority
    {
        string Code { get; set; }
        Result Load();
    }

    public class Priority : Component, IPriority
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

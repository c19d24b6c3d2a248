using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// A row of a lookup table, identified by its code (a work type, a status code ...). The
    /// code knows the key and code it was loaded with, so that Resolve can tell which of the
    /// two the code changed since.
    /// </summary>
    public abstract class CodeLookup : CDRComponent
    {
        private int m_loadedKey;
        private string m_loadedCode;

        /// <summary>The field that holds the code.</summary>
        protected virtual string CodeField
        {
            get { return "Code"; }
        }

        public string Code
        {
            get { return GetValue<string>(CodeField); }
            set { SetValue(CodeField, value); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        /// <summary>Loads the row of the code set in Code.</summary>
        public virtual Result Load()
        {
            return LoadBy(CodeField);
        }

        public override Result LoadByKey()
        {
            Result result = base.LoadByKey();
            Remember();
            return result;
        }

        protected new Result LoadBy(params string[] fields)
        {
            Result result = base.LoadBy(fields);
            Remember();
            return result;
        }

        /// <summary>
        /// Points this component at the row meant now: the row of the key when the key was set
        /// since it was loaded, else the row of the code when the code was set (none when blank
        /// or unknown).
        /// </summary>
        internal void Resolve()
        {
            if (PrimaryKey > 1 && PrimaryKey != m_loadedKey)
            {
                if (LoadByKey().IsNoDataFound)
                    PrimaryKey = 0;
            }
            else if (Code.Trim().Length == 0)
                PrimaryKey = 0;
            else if (PrimaryKey <= 1 || Code != m_loadedCode)
            {
                if (Load().IsNoDataFound)
                    PrimaryKey = 0;
            }
        }

        /// <summary>Takes the present key and code as the ones it was loaded with (for rows a query filled).</summary>
        internal void Remember()
        {
            m_loadedKey = PrimaryKey;
            m_loadedCode = Code;
        }
    }
}

// Stand-in for the platform's access control: the employee a user of the system is (the user's row
// in the store: rows User of web/App_Data/Users.xml).
using System;
using Welririx.Core;

namespace Welririx.Core.AccessControl
{
    /// <summary>An employee: names, whether a supervisor, and the day the employment expires (none: it does not).
    /// The employee is the user's row, so its ID is the user's key.</summary>
    public class Employee : Component
    {
        protected override string TableName { get { return "User"; } }

        public string EmployeeID
        {
            get { return PrimaryKey > 1 ? PrimaryKey.ToString() : ""; }
            set { PrimaryKey = Converter.CastToInt(value); }
        }

        public string FirstName
        {
            get { return GetValue<string>("FirstName"); }
            set { SetValue("FirstName", value); }
        }

        public string LastName
        {
            get { return GetValue<string>("LastName"); }
            set { SetValue("LastName", value); }
        }

        public bool IsSupervisor
        {
            get { return GetValue<bool>("IsSupervisor"); }
            set { SetValue("IsSupervisor", value); }
        }

        public DateTime ExpireDate
        {
            get { return GetValue<DateTime>("ExpireDate"); }
            set { SetValue("ExpireDate", value); }
        }
    }
}

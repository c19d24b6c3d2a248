using System;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A detail of a Use application: a block of further information of one detail type (its
    /// fields are held by the agency's extension components of the type's class). Adding and
    /// updating it writes its change log.
    /// </summary>
    public interface IApplicationDetail
    {
        int ApplicationDetailKey { get; set; }
        IUseApplication UseApplication { get; set; }
        IApplicationDetailType ApplicationDetailType { get; }
        string Value { get; set; }
        string Comments { get; set; }
        Result LoadByKey();
        Result CopyFrom(object other);
        Result RemoveAgencyChildren();
        Result AddApplicationDetail();
        Result UpdateApplicationDetail();
    }

    /// <summary>
    /// The details of a Use application.
    /// </summary>
    public interface IApplicationDetailCollection : IEnumerable<IApplicationDetail>
    {
        int Count { get; }
        IApplicationDetail this[int index] { get; }
        Result Add(object detail);
        Result RemoveByKey(int key);
        Result Clear();
        Result Load();
        /// <summary>The details in the display order of their types.</summary>
        Result GetSortedListByDisplayOrder(out IApplicationDetailCollection details);
    }

    /// <summary>
    /// The change log of one application detail (set its key in ApplicationDetail, then Load).
    /// </summary>
    public interface IApplicationDetailLogCollection
    {
        int ApplicationDetail { get; set; }
        Result Load();
    }

    public class ApplicationDetail : CDRComponent, IApplicationDetail
    {
        public int ApplicationDetailKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IUseApplication UseApplication
        {
            get { return Ref<UseApplication>("UseApplication"); }
            set { SetRef("UseApplication", value); }
        }

        public IApplicationDetailType ApplicationDetailType
        {
            get { return Ref<ApplicationDetailType>("ApplicationDetailType"); }
        }

        public string Value
        {
            get { return GetValue<string>("Value"); }
            set { SetValue("Value", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        /// <summary>Forgets the agency's extension components of the detail.</summary>
        public new Result RemoveAgencyChildren()
        {
            base.RemoveAgencyChildren();
            return Result.Success;
        }

        public Result AddApplicationDetail()
        {
            Result result = Add();
            return result.IsSuccess ? result + Log("Added " + ApplicationDetailType.Description) : result;
        }

        /// <summary>Stores the detail; each of its value and comments that changed writes a row of its log
        /// (what it was and what it is now).</summary>
        public Result UpdateApplicationDetail()
        {
            ApplicationDetail stored = new ApplicationDetail { ApplicationDetailKey = PrimaryKey };
            if (PrimaryKey <= 1 || stored.LoadByKey().IsNoDataFound)
                return AddApplicationDetail();
            Result result = Update();
            if (result.IsSuccess && stored.Value != Value)
                result += Log("Value changed from '" + stored.Value + "' to '" + Value + "'");
            if (result.IsSuccess && stored.Comments != Comments)
                result += Log("Comments changed from '" + stored.Comments + "' to '" + Comments + "'");
            return result;
        }

        private Result Log(string description)
        {
            ApplicationDetailLog log = new ApplicationDetailLog();
            log.Write(PrimaryKey, description);
            return log.Add();
        }
    }

    public class ApplicationDetailCollection : OwnedCollection<ApplicationDetail>, IApplicationDetailCollection
    {
        public ApplicationDetailCollection() : base("UseApplication")
        {
        }

        IApplicationDetail IApplicationDetailCollection.this[int index]
        {
            get { return this[index]; }
        }

        public Result GetSortedListByDisplayOrder(out IApplicationDetailCollection details)
        {
            ApplicationDetailCollection sorted = new ApplicationDetailCollection();
            foreach (ApplicationDetail detail in CDRUtils.Sorted<ApplicationDetail>(this, ByDisplayOrder))
                sorted.Add(detail);
            details = sorted;
            return Result.Success;
        }

        private static int ByDisplayOrder(ApplicationDetail x, ApplicationDetail y)
        {
            return x.ApplicationDetailType.DisplayOrder.CompareTo(y.ApplicationDetailType.DisplayOrder);
        }

        IEnumerator<IApplicationDetail> IEnumerable<IApplicationDetail>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>One change of an application detail: what was done, when and by whom.</summary>
    public class ApplicationDetailLog : CDRComponent
    {
        public int ApplicationDetail
        {
            get { return GetValue<int>("ApplicationDetail"); }
        }

        public DateTime ChangeDateTime
        {
            get { return GetValue<DateTime>("ChangeDateTime"); }
        }

        public string ChangedBy
        {
            get { return GetValue<string>("ChangedBy"); }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        internal void Write(int detailKey, string description)
        {
            SetValue("ApplicationDetail", detailKey);
            SetValue("ChangeDateTime", ServerApplication.GetDateNow());
            SetValue("ChangedBy", Welririx.Security.User.Current.UserName);
            SetValue("Description", description);
        }
    }

    public class ApplicationDetailLogCollection : OwnedCollection<ApplicationDetailLog>, IApplicationDetailLogCollection
    {
        public ApplicationDetailLogCollection() : base("ApplicationDetail")
        {
        }

        public int ApplicationDetail
        {
            get { return OwnerKey; }
            set { OwnerKey = value; }
        }
    }
}

using System;
using System.Collections.Generic;
using Welririx.Core;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A type of application detail of an application type: the class of its extension
    /// components, where it shows, and when an application gets it (on start, or on reaching
    /// a milestone, when its condition formula holds).
    /// </summary>
    public interface IApplicationDetailType
    {
        int ApplicationDetailTypeKey { get; set; }
        string Description { get; }
        string ClassName { get; }
        int DisplayOrder { get; }
        AccessItem AccessItem { get; }
        bool IsShownInStartApplication { get; }
        bool IsEffective { get; }
        IApplicationProcessState AddOnProcessState { get; }
        ConditionFormula AddOnConditionFormula { get; }
    }

    /// <summary>
    /// Detail types chosen among a type's.
    /// </summary>
    public interface IApplicationDetailTypeCollection : IEnumerable<IApplicationDetailType>
    {
        Result Add(object detailType);
    }

    public class ApplicationDetailType : CDRComponent, IApplicationDetailType
    {
        public int ApplicationDetailTypeKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public string Description
        {
            get { return GetValue<string>("Description"); }
        }

        public string ClassName
        {
            get { return GetValue<string>("ClassName"); }
        }

        public int DisplayOrder
        {
            get { return GetValue<int>("DisplayOrder"); }
        }

        public AccessItem AccessItem
        {
            get { return Ref<AccessItem>("AccessItem"); }
        }

        public bool IsShownInStartApplication
        {
            get { return GetValue<bool>("IsShownInStartApplication"); }
        }

        /// <summary>Whether today lies between the type's effective and expire dates (either may be open).</summary>
        public bool IsEffective
        {
            get { return IsEffectiveToday(); }
        }

        public IApplicationProcessState AddOnProcessState
        {
            get { return Ref<ApplicationProcessState>("AddOnProcessState"); }
        }

        public ConditionFormula AddOnConditionFormula
        {
            get { return Ref<ConditionFormula>("AddOnConditionFormula"); }
        }
    }

    public class ApplicationDetailTypeCollection : ComponentCollection<ApplicationDetailType>, IApplicationDetailTypeCollection
    {
        IEnumerator<IApplicationDetailType> IEnumerable<IApplicationDetailType>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>A formula (an agency's event handler) that decides whether something applies.</summary>
    public class ConditionFormula : CDRComponent
    {
        public int HandlerKey
        {
            get { return PrimaryKey; }
        }
    }

    /// <summary>An item of the access rights: the path of rights that covers something.</summary>
    public class AccessItem : CDRComponent
    {
        public int AccessId
        {
            get { return PrimaryKey; }
        }
    }
}

/*
 * Stores a condition on a Use application and keeps its referenced rows consistent before each
 * save. Add and Update first run ResolveReferences, which resolves the approval code, checks a
 * condition type given only by code against the application's type, and replaces each employee
 * reference with the employee row whose EmployeeID matches. If any of this fails, nothing is
 * stored and the error Result is returned. ConditionCollection holds the conditions whose
 * UseApplication field matches the owning application.
 */
using System;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.AccessControl;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// A condition set on a Use application: its type, who applied it and when, who it is
    /// assigned to, and its approval (the approval code, who approved it and when).
    /// </summary>
    public interface ICondition
    {
        int ConditionKey { get; set; }
        IUseApplication UseApplication { get; set; }
        IConditionType ConditionType { get; }
        Employee AppliedBy { get; set; }
        DateTime AppliedDateTime { get; set; }
        Employee AssignedTo { get; set; }
        ApprovalCode ApprovalCode { get; set; }
        Employee ApprovedBy { get; set; }
        DateTime ApprovedDateTime { get; set; }
        bool IsApproved { get; set; }
        bool IsComputerGenerated { get; set; }
        bool IsSupervisorRequired { get; set; }
        string Comments { get; set; }
        Result LoadByKey();
        Result Update();
    }

    /// <summary>
    /// Conditions of an application, changed together.
    /// </summary>
    public interface IConditionCollection : IEnumerable<ICondition>
    {
        Result Add(object condition);
        Result Load();
        Result BeginTransaction(string name);
        Result CommitTransaction(string name);
        Result RollBackTransaction(string name);
    }

    /// <summary>
    /// Every property reads or writes a named field of the component, through GetValue/SetValue or
    /// through Ref/SetRef.
    /// </summary>
    public class Condition : CDRComponent, ICondition
    {
        public int ConditionKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        public IUseApplication UseApplication
        {
            get { return Ref<UseApplication>("UseApplication"); }
            set { SetRef("UseApplication", value); }
        }

        /// <summary>
        /// There is no setter, so callers change the type through its Code and ResolveReferences
        /// validates it and stores it with SetRef.
        /// </summary>
        public IConditionType ConditionType
        {
            get { return Ref<ConditionType>("ConditionType"); }
        }

        public Employee AppliedBy
        {
            get { return Ref<Employee>("AppliedBy"); }
            set { SetRef("AppliedBy", value); }
        }

        public DateTime AppliedDateTime
        {
            get { return GetValue<DateTime>("AppliedDateTime"); }
            set { SetValue("AppliedDateTime", value); }
        }

        public Employee AssignedTo
        {
            get { return Ref<Employee>("AssignedTo"); }
            set { SetRef("AssignedTo", value); }
        }

        public ApprovalCode ApprovalCode
        {
            get { return Ref<ApprovalCode>("ApprovalCode"); }
            set { SetRef("ApprovalCode", value); }
        }

        public Employee ApprovedBy
        {
            get { return Ref<Employee>("ApprovedBy"); }
            set { SetRef("ApprovedBy", value); }
        }

        public DateTime ApprovedDateTime
        {
            get { return GetValue<DateTime>("ApprovedDateTime"); }
            set { SetValue("ApprovedDateTime", value); }
        }

        public bool IsApproved
        {
            get { return GetValue<bool>("IsApproved"); }
            set { SetValue("IsApproved", value); }
        }

        public bool IsComputerGenerated
        {
            get { return GetValue<bool>("IsComputerGenerated"); }
            set { SetValue("IsComputerGenerated", value); }
        }

        public bool IsSupervisorRequired
        {
            get { return GetValue<bool>("IsSupervisorRequired"); }
            set { SetValue("IsSupervisorRequired", value); }
        }

        public string Comments
        {
            get { return GetValue<string>("Comments"); }
            set { SetValue("Comments", value); }
        }

        /// <summary>
        /// The base Add runs only after ResolveReferences succeeds. Otherwise its error Result is
        /// returned and no row is written.
        /// </summary>
        public override Result Add()
        {
            Result result = ResolveReferences();
            return result.IsSuccess ? base.Add() : result;
        }

        public override Result Update()
        {
            Result result = ResolveReferences();
            return result.IsSuccess ? base.Update() : result;
        }

        /// <summary>The code and employee ids may have been set without the keys: find their rows.</summary>
        private Result ResolveReferences()
        {
            // This Result is the one ResolveReferences returns unless a condition type error
            // replaces it.
            Result result = ResolveCode<ApprovalCode>("ApprovalCode");
            ConditionType type = Ref<ConditionType>("ConditionType");
            // A key of 0 or 1 counts as unset, so only a type given by code is validated. A type
            // with key 5 is kept as it is, and so is a type with a blank code.
            if (type.PrimaryKey <= 1 && type.Code.Trim().Length > 0)
            {
                // ValidateConditionType looks the code up within its ApplicationType, so that type
                // must come from this condition's application first.
                type.ApplicationType = UseApplication.ApplicationType;
                // The type is checked only if the approval code resolved, so the first error is
                // the one kept. If the application type has no "SETBACK" type, the result reads
                // "SETBACK is an invalid value for Condition Type".
                if (result.IsSuccess && type.ValidateConditionType().IsNoDataFound)
                    result = new Result(1, ResultSeverity.Error, type.Code + " is an invalid value for Condition Type");
            }
            SetRef("ConditionType", type);
            // The employee fields are still resolved after an error. A blank EmployeeID, or one
            // with no matching employee, clears that reference to null.
            foreach (string field in new[] { "AppliedBy", "AssignedTo", "ApprovedBy" })
            {
                string employeeId = Ref<Employee>(field).EmployeeID;
                SetRef(field, string.IsNullOrWhiteSpace(employeeId) ? null : FindEmployee(employeeId));
            }
            return result;
        }

        /// <summary>
        /// This loads every employee and compares EmployeeID with exact, case-sensitive equality.
        /// It returns the first match, or null when there is none.
        /// </summary>
        private static Employee FindEmployee(string employeeId)
        {
            foreach (Employee employee in Component.Select<Employee>(null))
                if (employee.EmployeeID == employeeId)
                    return employee;
            return null;
        }
    }

    /// <summary>
    /// The owner field is "UseApplication", so the collection holds the conditions whose
    /// UseApplication field equals the owner key.
    /// </summary>
    public class ConditionCollection : OwnedCollection<Condition>, IConditionCollection
    {
        public ConditionCollection() : base("UseApplication")
        {
        }

        /// <summary>
        /// Returns the collection's own enumerator, so the conditions it yields are exposed as
        /// ICondition.
        /// </summary>
        IEnumerator<ICondition> IEnumerable<ICondition>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

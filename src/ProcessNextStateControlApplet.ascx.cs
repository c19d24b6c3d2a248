/*
 * Batch-task applet whose settings (application type, work type, priority and commit count) travel
 * as XML through TaskConfig and are kept in applet state under "ConfigData". InitViewEx records
 * the caller's container ID and, when given config text, deserializes it into state. InitialLoad
 * then copies state into the edit boxes through SetFieldValues. OnValidate reads the boxes back
 * and checks each non-blank code by loading it through a server component. State is updated only
 * when every check passes. CleanUpStateSettings drops the state entry and the session key built
 * from the context instance ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using Welririx.Common;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.Core.BatchProcessing.Helpers;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.CDR.Common;


namespace Welririx.CDR.Use
{
	/// <summary>
	///		Settings of the next state batch task.
	/// </summary>
    [Serializable()]
    public class UseApplicationNextStateBatchConfig
    {
        /// <summary>
        /// Read back with an unboxing cast in GetFieldValues, so the edit box must yield an int.
        /// Defaults to 0.
        /// </summary>
        public int nNumOfRecsToCommit;
        /// <summary>
        /// These three codes default to empty. Null, empty, or exactly one space skips the lookup
        /// during validation.
        /// </summary>
        public string ApplicationType = string.Empty;
        public string WorkType = string.Empty;
        public string Priority = string.Empty;
    }

	public class ProcessNextStateControlApplet : ContainedVisualApplet, ITaskApplet
	{
	    /// <summary>
	    /// Set from the container's UniqueID or from the id passed to InitViewEx. No shown code
	    /// reads it.
	    /// </summary>
	    private string m_strCallersUCCID;
        /// <summary>
        /// Used both to build PageUrl and as TaskConfigPageName.
        /// </summary>
        private string m_NextStateConfigPageName = "ProcessNextStateControl.ascx";
        /// <summary>
        /// Starts as a default instance so SetDefaultValues has an object to save before any config
        /// text arrives.
        /// </summary>
        private UseApplicationNextStateBatchConfig m_NextStateConfig = new UseApplicationNextStateBatchConfig();

        /// <summary>
        /// Result codes used when a lookup finds no row: 100 for priority, 200 for work type, 300
        /// for application type.
        /// </summary>
        public int m_nInvalidPriority = 100;
        public int m_nInvalidWorkType = 200;
        public int m_nInvalidApplType = 300;

		public ProcessNextStateControlApplet()
		{		
		}

        /// <summary>
        /// Appends "_SOURCE" to the context instance ID, so an instance ID of "abc" gives the key
        /// "abc_SOURCE".
        /// </summary>
        protected string SessionPopupSource
        {
            get { return ((Welririx.Core.Context)VContext).InstanceId + "_SOURCE"; }
        }

        /// <summary>
        /// PagePath joined with "/" and the config page name.
        /// </summary>
        protected override string PageUrl
		{
			get
			{
                return (this.PagePath + "/" + this.m_NextStateConfigPageName);
			}
		}

        #region ITaskApplet Members
        public string TaskConfig
        {
            get
            {
                XmlSerializer xmlSer = new XmlSerializer(typeof(UseApplicationNextStateBatchConfig));
                StringBuilder xmlText = new StringBuilder();
                StringWriter xmlWriter = new StringWriter(xmlText);

                // The field is overwritten from state first. With no state entry nothing is
                // serialized and an empty string is returned.
                m_NextStateConfig = (UseApplicationNextStateBatchConfig)GetStateValue("ConfigData");
                if (m_NextStateConfig != null)
                {
                    xmlSer.Serialize(xmlWriter, m_NextStateConfig);
                }

                return xmlText.ToString();
            }
            set
            {
                XmlSerializer xmlSer = new XmlSerializer(typeof(UseApplicationNextStateBatchConfig));
                StringReader xmlReader = null;

                // Empty text leaves the current field as it is, and that field is still saved
                // below. The value must not be null, since its Length is read first.
                if (value.Length > 0)
                {
                    xmlReader = new StringReader(value);
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // Any DOCTYPE is skipped and, with no resolver, no external entities are
                    // fetched while deserializing.
                    readerSettings.DtdProcessing = DtdProcessing.Ignore;
                    readerSettings.XmlResolver = null;
                    m_NextStateConfig = (UseApplicationNextStateBatchConfig)xmlSer.Deserialize(XmlReader.Create(xmlReader, readerSettings));
                }

                this.SaveStateValue("ConfigData", m_NextStateConfig);
            }
        }
        
        public string TaskConfigPageName
        {
            get
            {
                return m_NextStateConfigPageName;
            }
        }
        #endregion


        /// <summary>
        /// Calls the base cleanup, then removes this applet's state entry and its session key.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
            ClearStateValue("ConfigData");
            VContext.Session.Remove(SessionPopupSource);
        }

        protected override Result SetDefaultValues()
        {
            //Return a result containing information about Errors,Warnings or Messages
            Result ret = Result.Success;

            // The base result replaces the initial Success, so the base's outcome is what gets
            // returned.
            ret = base.SetDefaultValues();

            if (this.m_NextStateConfig != null)
            {
                // Puts the current config, possibly the default instance, into state so later
                // GetStateValue calls find it.
                this.SaveStateValue("ConfigData", m_NextStateConfig);
            }

            return ret;
        }

        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            if (this.m_NextStateConfig != null)
            {
                // SetFieldValues reads state again rather than using the field, so it shows
                // whatever was last saved.
                result = this.SetFieldValues();
            }

            return result;
        }

        public override Result InitViewEx(object key, UserControlContainer ucc)
        {
            Result result = Result.Success;

            // The base runs first. Config text is applied only if the base succeeded and the key
            // is a non-empty string; other key types are ignored here.
            result = base.InitViewEx(key, ucc);

            // ucc must not be null, because its UniqueID is read even when the base call failed.
            m_strCallersUCCID = ucc.UniqueID;

            if (result.IsSuccess && key != null && key is string && key.ToString().Length > 0)
            {
                TaskConfig = (string)key;
            }

            return result;
        }

        public Result InitViewEx(object key, string id, string sConfig)
        {
            Result result = Result.Success;

            // Unlike the container overload, the config is applied before the base call. When
            // sConfig is null, neither the id nor the config is stored.
            if (sConfig != null)
            {
                m_strCallersUCCID = id;

                if (result.IsSuccess && sConfig != null)
                {
                    TaskConfig = sConfig;
                }
            }

            if (result.IsSuccess)
            {
                result = base.InitViewEx(key, id);
            }

            return result;
        }

        public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey)
        {
            // Forwards to the three-argument overload; taskKey is not passed on.
            return InitViewEx(p_Key, p_Id, p_sConfig);
        }



        public override Result OnValidate()
        {
            Result result = Result.Success;

            // When page-control validation returns false, the fields are not read or checked, and
            // Success is returned.
            if (ValidatePageControls())
            {
                result = GetFieldValues();
            }

            return result;
        }

        private Result ValidateApplicationType(UseApplicationNextStateBatchConfig dataValues)
        {
            Result result = Result.Success;
            // Blank means null, empty, or exactly " ". A value of two spaces is still looked up.
            if (dataValues.ApplicationType != null && dataValues.ApplicationType.Length > 0 && (dataValues.ApplicationType.CompareTo(" ") != 0))
            {
                // The component is created by type name. If none comes back, the check passes with
                // Success.
                IApplicationType applType = (IApplicationType)ServerApplication.NewComponent("Welririx.CDR.Use.ApplicationType", null, this.CurrentUser);
                if (applType != null)
                {
                    applType.ApplicationType = dataValues.ApplicationType;
                    result = applType.LoadByID();
                    // A failed Load is returned unchanged. Only a successful load that finds no
                    // data becomes this applet's failure.
                    if (result.IsSuccess && result.IsNoDataFound)
                    {
                        string strError = string.Empty;
                        LoadLocalString(ref strError, "InvalidApplType");
                        result = new Result(m_nInvalidApplType, ResultSeverity.Fail, strError);
                    }
                }
            }

            return result;
        }

        private Result ValidateWorkType(UseApplicationNextStateBatchConfig dataValues)
        {
            Result result = Result.Success;
            if (dataValues.WorkType != null && dataValues.WorkType.Length > 0 && (dataValues.WorkType.CompareTo(" ") != 0))
            {
                IWorkType workType = (IWorkType)ServerApplication.NewComponent("Welririx.CDR.Use.WorkType", null, this.CurrentUser);
                if (workType != null)
                {
                    workType.Code = dataValues.WorkType;
                    result = workType.Load();
                    if (result.IsSuccess && result.IsNoDataFound)
                    {
                        string strError = string.Empty;
                        LoadLocalString(ref strError, "InvalidWorkType");
                        result = new Result(m_nInvalidWorkType, ResultSeverity.Fail, strError);
                    }
                }
            }

            return result;
        }

        private Result ValidatePriority(UseApplicationNextStateBatchConfig dataValues)
        {
            Result result = Result.Success;
            if (dataValues.Priority != null && dataValues.Priority.Length > 0 && (dataValues.Priority.CompareTo(" ") != 0))
            {
                IPriority priority = (IPriority)ServerApplication.NewComponent("Welririx.CDR.Use.Priority", null, this.CurrentUser);
                if (priority != null)
                {
                    priority.Code = dataValues.Priority;
                    result = priority.Load();
                    if (result.IsSuccess && result.IsNoDataFound)
                    {
                        string strError = string.Empty;
                        LoadLocalString(ref strError, "InvalidPriority");
                        result = new Result(m_nInvalidPriority, ResultSeverity.Fail, strError);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks run in the order application type, work type, priority, and stop at the first
        /// failure. Later results are added with Result's + operator.
        /// </summary>
        private Result ValidateValues(UseApplicationNextStateBatchConfig dataValues)
        {
            Result result = Result.Success;

            result = ValidateApplicationType(dataValues);
            if (result.IsSuccess)
                result += ValidateWorkType(dataValues);
            if (result.IsSuccess)
                result += ValidatePriority(dataValues);

            return result;
        }

        private Result GetFieldValues()
        {
            Result result = Result.Success;

            // With no config in state, nothing is read or validated and Success is returned.
            m_NextStateConfig = (UseApplicationNextStateBatchConfig)GetStateValue("ConfigData");

            if (m_NextStateConfig != null)
            {
                m_NextStateConfig.ApplicationType = GetControlValue(this.GetDecoratedName("ebApplType")).ToString();
                m_NextStateConfig.WorkType = GetControlValue(this.GetDecoratedName("ebWorkType")).ToString();
                m_NextStateConfig.Priority = GetControlValue(this.GetDecoratedName("ebPriority")).ToString();
                m_NextStateConfig.nNumOfRecsToCommit = (int)GetControlValue(this.GetDecoratedName("ebNumOfRec"));

                // Validates the values just read. State is saved only when validation succeeds.
                result = ValidateValues(m_NextStateConfig);
                if (result.IsSuccess)
                    this.SaveStateValue("ConfigData", m_NextStateConfig);
            }

            return result;
        }

        private Result SetFieldValues()
        {
            Result result = Result.Success;

            m_NextStateConfig = (UseApplicationNextStateBatchConfig)GetStateValue("ConfigData");

            if (m_NextStateConfig != null)
            {
                SetControlValue("ebApplType", m_NextStateConfig.ApplicationType);
                SetControlValue("ebWorkType", m_NextStateConfig.WorkType);
                SetControlValue("ebPriority", m_NextStateConfig.Priority);
                // The count goes into its edit box as text.
                SetControlValue("ebNumOfRec", m_NextStateConfig.nNumOfRecsToCommit.ToString());
            }

            return result;
        }
	}
}

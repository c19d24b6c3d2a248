/*
 * Edits the configuration of a batch task that prepares periodic inspections: an application type,
 * an inspection type and nNumOfRecsToCommit. The working copy is a PreparePeriodicUseBatchConfig
 * kept in applet state under "ConfigData", and TaskConfig turns it into XML and back. An
 * InitViewEx overload hands in the serialized string, InitialLoad copies state into the controls,
 * and OnValidate reads the controls back, checks the type pair and saves to state only when the
 * check passes. OnInspectionTypePopup records which control raised the event in session, and
 * InspectionTypePopupClosed writes the chosen inspection code back into that control.
 */
using Welririx.Core.BatchProcessing;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

namespace Welririx.CDR.Use
{
  /// <summary>
  /// This is the class that implements the configuration page of the 
  /// batch task that prepares periodic inspections for use applications. 
  /// 
  /// File Description: Applet files are part of the Applet/Page architecture. 
  /// Applets perform the work of containing and assembling higher level visual 
  /// components (Pages, other Applets) as well as assembling and relaying data 
  /// from lower level visual components (Controls) or lower level aggregator 
  /// components (Applets).
  /// 
  /// This applet loads and saves the task configuration.
  /// </summary>

        public class UsePreparePeriodicInspControlApplet : ContainedVisualApplet, ITaskApplet
        {
            #region Local member variables

            /// <summary>
            /// Holds the hosting container's UniqueID, or the id passed to the three-argument
            /// InitViewEx when a configuration string is given.
            /// </summary>
            private string m_strCallersUCCID;
            private string m_PeriodicConfigPageName = "UsePreparePeriodicInspControl.ascx";
            /// <summary>
            /// Starts as an empty config, but TaskConfig, GetFieldValues and SetFieldValues reload
            /// it from the "ConfigData" state value before use, so state is the copy that counts.
            /// </summary>
            private PreparePeriodicUseBatchConfig m_PeriodicConfig = new PreparePeriodicUseBatchConfig();
            // Message codes for the validation errors of this component.
            public int m_nInvalidInspType = 100;
            public int m_nInvalidLicType = 200;
            #endregion

            #region Constructors

            /// <summary>
            /// Creates the applet.
            /// </summary>
            public UsePreparePeriodicInspControlApplet()
            {
            }

            #endregion

            #region Local properties

            /// <summary>
            /// The key is unique per applet instance. The value is the ID of the control that
            /// opened the inspection type popup; it is removed when the popup closes or when state
            /// is cleaned up.
            /// </summary>
            protected string SessionPopupSource
            {
                get { return VContext.InstanceId + "_SOURCE"; }
            }

            protected override string PageUrl
            {
                get { return (PagePath + "/" + m_PeriodicConfigPageName); }
            }
          //new Batch properties

            public string TaskConfig
            {
                // If "ConfigData" holds no config, nothing is written to the builder and an empty
                // string is returned.
                get 
                {
                    XmlSerializer deserializer = new XmlSerializer(typeof(PreparePeriodicUseBatchConfig));
                    StringBuilder data = new StringBuilder();
                    StringWriter writer = new StringWriter(data);
                    m_PeriodicConfig = (PreparePeriodicUseBatchConfig)GetStateValue("ConfigData");
                    if (m_PeriodicConfig != null)
                    {
                        deserializer.Serialize(writer, m_PeriodicConfig);
                    }

                    return data.ToString();
                }
                set
                { 
                    XmlSerializer deserializer = new XmlSerializer(typeof(PreparePeriodicUseBatchConfig));
                    StringReader sr = null;
                    // An empty string skips deserialization, so whatever m_PeriodicConfig already
                    // holds is saved to state unchanged. The value is read through value.Length,
                    // so it must not be null.
                    if (value.Length > 0) 
                    {
                        sr = new StringReader(value);
                  
                        // DtdProcessing.Prohibit makes a document that carries a DTD fail to read,
                        // and a null XmlResolver stops external resources from being fetched
                        // during deserialization.
                        XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                        m_PeriodicConfig = (PreparePeriodicUseBatchConfig)deserializer.Deserialize(XmlReader.Create(sr, settings));
                    }
                    SaveStateValue("ConfigData", m_PeriodicConfig);
                }
            }

            public string TaskConfigPageName
            {
                get { return m_PeriodicConfigPageName; }
            }
            /// <summary>
            /// Clears the stored configuration and the popup source key so that a reused instance
            /// starts without either.
            /// </summary>
            protected override void CleanUpStateSettings()
            {
                base.CleanUpStateSettings();
                ClearStateValue("ConfigData");
                VContext.Session.Remove(SessionPopupSource);
            }

            /// <summary>
            /// Saves whatever m_PeriodicConfig holds at this point, which is the new empty config
            /// unless TaskConfig was set first. This gives GetFieldValues a non-null state value to
            /// fill.
            /// </summary>
            protected override Welririx.Core.Result SetDefaultValues()
            {
                Welririx.Core.Result res = Welririx.Core.Result.Success;
                res = base.SetDefaultValues();

                if (m_PeriodicConfig != null)
                {
                    SaveStateValue("ConfigData", m_PeriodicConfig);
                }
                return res;
            }

            /// <summary>
            /// Fills the controls from state on first display. m_PeriodicConfig is checked here,
            /// but SetFieldValues reloads it from state anyway.
            /// </summary>
            protected override Welririx.Core.Result InitialLoad()
            {
                Welririx.Core.Result hr = Welririx.Core.Result.Success;

                if (m_PeriodicConfig != null)
                {
                    hr = SetFieldValues();
                }
                return hr;
            }
            #endregion

            #region Local methods

            /// <summary>
            /// Opens the applet inside its container and, when a configuration
            /// string is passed as the key, loads the task configuration from it.
            /// </summary>
            /// <param name="key">Serialized task configuration.</param>
            /// <param name="ucc">Parent UserControlContainer that hosts this applet.</param>
            /// <returns>Result - passed back to the caller of this method.</returns>
        public override Welririx.Core.Result InitViewEx(object key, Welririx.UI.Web.Controls.UserControlContainer ucc)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            // The base is initialized before the configuration is loaded. The key is used only
            // when that init succeeds and the key is a non-empty string; other keys leave state as
            // it is.
            result = base.InitViewEx(key, ucc);

            m_strCallersUCCID = ucc.UniqueID;

            if (result.IsSuccess && key != null && key is string && ((string)key).Length > 0)
            {
                TaskConfig = (string)key;
            }

            return result;
        }
 
       /// <summary>
       /// Unlike the two-argument overload, this one loads the configuration before calling the
       /// base. A null sConfig stores no caller id and loads nothing. An empty sConfig re-saves the
       /// current config through the TaskConfig setter.
       /// </summary>
       public Welririx.Core.Result InitViewEx(object key, String id, string sConfig)
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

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
        /// <summary>
        /// taskKey is not used; the call is passed straight to the three-argument overload.
        /// </summary>
        public Welririx.Core.Result InitViewEx(object p_Key, String p_Id, string p_sConfig, int taskKey)
        {
            return InitViewEx(p_Key, p_Id, p_sConfig);
        }

        /// <summary>
        /// When ValidatePageControls returns false, Success is returned and neither control values
        /// nor state are touched.
        /// </summary>
        public override Welririx.Core.Result OnValidate()
        {
            Welririx.Core.Result result = Welririx.Core.Result.Success;

            if (ValidatePageControls())
            {
                result = GetFieldValues();
            }
            return result;
        }

            /// <summary>
            /// This method handles the click event of the button that will call the popup for the inspection type.
            /// </summary>
            /// <returns>Result - reports Success or Failure of action with any error that might have occurred.</returns>
            public Welririx.Core.Result OnInspectionTypePopup()
            {
                Welririx.Core.Result result = Welririx.Core.Result.Success;
                IApplicationType AppType;
                // The application type is loaded by the code typed in APTypeEditBox, so that its
                // ApplicationTypeKey can be passed to the popup along with the two true flags.
                AppType = (IApplicationType)NewComponent("Welririx.CDR.Use.ApplicationType");

                if (AppType != null)
                {
                    AppType.ApplicationType = (string)GetControlValue(GetDecoratedName("APTypeEditBox"));
                    result = AppType.LoadByID();
                }

                if (result.IsSuccess)
                {
                    // Stores the source control's ID so the close handler knows which control to
                    // fill. This must be set before the popup is called.
                    VContext.Session[SessionPopupSource] = VContext.SourceID;

                    result = CallChildApplet("Welririx.CDR.Use.UseInspectionTypePopupApplet", new EventDelegate(InspectionTypePopupClosed),
                                             new object[] { true, AppType.ApplicationTypeKey, true });

                }
                return result;
            }


            /// <summary>
            /// A child component returned information to us that we need to process.
            /// </summary>
            /// <param name="info">Incoming return values from a child</param>
            /// <returns>Result - reports Success or Failure of action with any error that might have occurred.</returns>
            public Welririx.Core.Result InspectionTypePopupClosed(params Object[] info)
            {
                // The handler acts only when the first return value is a GridState and a source
                // key is still in session. The key is removed before any value is written, so a
                // repeated close does nothing.
                if (info != null && info.Length > 0 && info[0] is GridState && VContext.Session[SessionPopupSource] != null)
                {
                    string key = (string)VContext.Session[SessionPopupSource];
                    VContext.Session.Remove(SessionPopupSource);

                    GridState data = info[0] as GridState;
                    if (data != null && data.SelectedRows.Count > 0)
                    {
                        // Every selected row whose cell is bound to "InspectionType.Code" writes
                        // into the same control. If several rows are selected, the last one's code
                        // remains.
                        foreach (GridState.GridRow r in data.SelectedRows)
                        {
                            foreach (GridState.GridCell cell in r.Cells)
                            {
                                if (cell.Column.ID != null)
                                    if (cell.Column.Bind.CompareTo("InspectionType.Code") == 0)
                                    {
                                        SetControlValue(key, cell.Value.ToString());
                                    }
                            }
                        }
                    }
                }
                return Welririx.Core.Result.Success;
            }

            private Welririx.Core.Result ValidateTypes()
            {
                Welririx.Core.Result result = Welririx.Core.Result.Success;
                bool bValidCodes = false;
                IApplicationType AppType;
                string value = (string)GetControlValue(GetDecoratedName("APTypeEditBox"));
                string valueInspType = (string)GetControlValue(GetDecoratedName("ebInspType"));
                // A null, empty or single-space application type skips all checks and returns
                // Success.
                if ((value != null) && (value.Length > 0) && (value.CompareTo(" ") != 0))
                {

                    AppType = (IApplicationType)NewComponent("Welririx.CDR.Use.ApplicationType");
                    if (AppType != null)
                    {
                        AppType.ApplicationType = value;
                        result = AppType.LoadByID();
                        // Example: for application type code R whose inspection types are A and B,
                        // an inspection type of A or blank passes, and C gives code 100. The ==
                        // comparison is exact and case-sensitive.
                        if (result.IsSuccess && !result.IsNoDataFound)
                        {
                            if ((valueInspType != null) && (valueInspType.Length > 0) && (valueInspType.CompareTo(" ") != 0))
                            {
                                foreach (IInspectionType objInspection in AppType.InspectionTypes)
                                {
                                    if (objInspection.Code == valueInspType)
                                    {
                                        bValidCodes = true;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                bValidCodes = true;
                            }
                            if (!bValidCodes)
                            {
                                string sErrorMsg = "";
                                this.LoadLocalString(ref sErrorMsg, "InvalidInspType");
                                //Inspection type is not valid for the application type.
                                result = new Welririx.Core.Result(m_nInvalidInspType, Welririx.Core.ResultSeverity.Error, sErrorMsg);

                            }

                        }
                        else if (result.IsNoDataFound)
                        {
                            string sErrorMsg1 = "";
                            this.LoadLocalString(ref sErrorMsg1, "InvalidLicType");
                            //Application type is not valid.
                            result = new Welririx.Core.Result(m_nInvalidLicType, Welririx.Core.ResultSeverity.Error, sErrorMsg1);
                        }
                    }
                }
                return result;

            }

            private Welririx.Core.Result GetFieldValues()
            {
                Welririx.Core.Result result = Welririx.Core.Result.Success;


                 // If no config is in state, Success is returned and the controls are not read.
                 m_PeriodicConfig = (PreparePeriodicUseBatchConfig)GetStateValue("ConfigData");

                if (m_PeriodicConfig != null)
                {
                    m_PeriodicConfig.ApplicationType = (string)GetControlValue(GetDecoratedName("APTypeEditBox"));
                    m_PeriodicConfig.InspectionType = (string)GetControlValue(GetDecoratedName("ebInspType"));
                    // The unboxing cast needs the control to return a boxed int; any other type
                    // throws InvalidCastException.
                    m_PeriodicConfig.nNumOfRecsToCommit = (int)GetControlValue(GetDecoratedName("ebNumOfRec"));
                    result = ValidateTypes();
                    // On failure the in-memory object keeps the new values, but state keeps the
                    // previous ones. The next read from state therefore discards the rejected
                    // input.
                    if (result.IsSuccess)
                    {
                        SaveStateValue("ConfigData", m_PeriodicConfig);
                    
                    }
                }
                return result;
            }
            private Welririx.Core.Result SetFieldValues()
            {
                Welririx.Core.Result result = Welririx.Core.Result.Success;

                    m_PeriodicConfig = (PreparePeriodicUseBatchConfig)GetStateValue("ConfigData");
  
                if (m_PeriodicConfig != null)
                {
                    SetControlValue("APTypeEditBox", m_PeriodicConfig.ApplicationType);
                    SetControlValue("ebInspType", m_PeriodicConfig.InspectionType);
                    // The count is written as text because the control takes a string.
                    SetControlValue("ebNumOfRec", m_PeriodicConfig.nNumOfRecsToCommit.ToString());

                }

                return result;
            }

        #endregion

    }
}

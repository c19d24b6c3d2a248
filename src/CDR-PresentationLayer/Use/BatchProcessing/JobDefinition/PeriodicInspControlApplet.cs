using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.BatchProcessing;
using Welririx.CDR.Common;

namespace Welririx.CDR.Use
{
	#region Class PeriodicUseBatchConfig

	/// <summary>
	/// Serialized to and from XML by TaskConfig, so the fields must stay public and keep these
	/// names to round-trip saved configurations.
	/// </summary>
	[Serializable()]
	public class PeriodicUseBatchConfig
	{
		public string ApplicationType = String.Empty;
		public string InspectionType = String.Empty;
		public int nNumOfDays;
		public int nNumOfRecsToCommit;

		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to deserialize the config.
		/// </summary>
		public PeriodicUseBatchConfig()
		{}
	}
	#endregion

	#region Class PeriodicInspControlApplet
	public class PeriodicInspControlApplet : ContainedVisualApplet, ITaskApplet
	{	
		#region Variables
		private string m_strCallersUCCID;
		private string m_PeriodicConfigPageName = "PeriodicInspControl.ascx";
		private PeriodicUseBatchConfig m_PeriodicConfig = new PeriodicUseBatchConfig();
		/// <summary>
		/// Error codes returned by ValidateTypes: this one when the inspection type does not belong
		/// to the license type, the next when the license type is not found.
		/// </summary>
		public int m_nInvalidInspType = 100;
		public int m_nInvalidLicType = 200;
		#endregion

		/// <summary>
		/// Session string to store caller's ID for inspection type popup
		/// </summary>
		protected string SessionPopupSource
		{
			get
			{
				// Keyed by instance id so several instances of this applet in one session keep
				// separate popup sources.
				return VContext.InstanceId + "_SOURCE";
			}
		}

		/// <summary>
		/// It returns the name of the Applet ascx file.
		/// </summary>
		protected override string PageUrl
		{
			get
			{
				return PagePath+ "/" + m_PeriodicConfigPageName; 
			}
		}

		public string TaskConfig
		{
			get
			{
				XmlSerializer xs = new XmlSerializer(typeof(PeriodicUseBatchConfig));         
				System.Text.StringBuilder sb= new System.Text.StringBuilder();           
				StringWriter sw = new StringWriter(sb);
                // Always reads the config back from state; if state holds none, an empty string is
                // returned.
                m_PeriodicConfig = (PeriodicUseBatchConfig) GetStateValue("ConfigData");
				if (m_PeriodicConfig != null)   
				xs.Serialize(sw, m_PeriodicConfig);
				return sb.ToString(); 
			}

			set
			{
				XmlSerializer xs = new XmlSerializer(typeof(PeriodicUseBatchConfig));         
				StringReader sr= null;
				// An empty string keeps the current config, which is still saved back to state.
				if(value.Length>0)
				{
					sr= new StringReader(value);
					m_PeriodicConfig = (PeriodicUseBatchConfig)xs.Deserialize(sr);
				}
				SaveStateValue("ConfigData", m_PeriodicConfig); 
			}
		}

		/// <summary>
		/// It returns the Task configuration page name.
		/// </summary>
		public string TaskConfigPageName
		{
			get { return m_PeriodicConfigPageName; }
		}

		/// <summary>
		/// Clean Up the State values which normally clean after save.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			ClearStateValue("ConfigData");
			// Drops any pending popup source so a later popup close cannot write into a stale
			// control.
			VContext.Session.Remove(this.SessionPopupSource);
		}

		/// <summary>
		/// This methods set up the Applet to be empty for new record
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result res = Result.Success;
			res = base.SetDefaultValues();

			// No local components used

			// Save default values in viewstate
			if(m_PeriodicConfig != null)
				SaveStateValue("ConfigData",m_PeriodicConfig);


			return res;
		}

		protected override Result InitialLoad()
		{
			Result res = Result.Success;
			if(m_PeriodicConfig != null)
				res = SetFieldValues();
			return res;
		}

		public Result InitViewEx(object key, string id, string sConfig)
		{
			Result res = Result.Success;
			if (sConfig != null)
			{
				m_strCallersUCCID = id;
				if (res.IsSuccess && sConfig != null)
				{
					// The config is stored in state before the base initialization runs.
					this.TaskConfig = sConfig;
				}
			}
			if (res.IsSuccess)
			{
				res = base.InitViewEx(key, id);
			}

			return res;
		}

		public override Result InitViewEx(object key, UserControlContainer ucc)
		{
			Result res = Result.Success;
			
			res = base.InitViewEx(key, ucc);
			m_strCallersUCCID = ucc.UniqueID;
			// Get the batch config from the serialized form
			//   passed in as the "key" param.
			if (res.IsSuccess && key != null && key is string && ((string)key).Length > 0)
			{
				this.TaskConfig = (string) key;
			}
			return res;
		}

		// ***************************************************
		// Desc: Init view using the caller's id and the task configuration
		// ***************************************************
		public Result InitViewEx(object p_Key, string p_Id, string p_sConfig, int taskKey)
		{
			// taskKey is not used; the call goes to the three-argument overload.
			return InitViewEx(p_Key, p_Id, p_sConfig);
		}

		public override Result OnValidate()
		{
			Result res = Result.Success;
			// Field values are read and checked only after the page controls pass validation.
			if (ValidatePageControls())
			{
				res = GetFieldValues();
			}

			return res;
		}
	
		public Result OnInspectionTypePopup()
		{
			Result res = Result.Success;
			IApplicationType componentAppType = (IApplicationType)
				this.NewComponent("Welririx.CDR.Use.ApplicationType");
			if (componentAppType != null)
			{
				componentAppType.ApplicationType = (string) GetControlValue(GetDecoratedName("APTypeEditBox"));
				res = componentAppType.LoadByID();
			}
			if(res.IsSuccess)
			{
				// Remembers which control opened the popup so InspectionTypePopupClosed can write
				// the chosen code back into it.
				VContext.Session[SessionPopupSource] = VContext.SourceID;
				res= CallChildApplet("Welririx.CDR.Use.UseInspectionTypePopupApplet",
					new EventDelegate(InspectionTypePopupClosed), new object[] {true, componentAppType.ApplicationTypeKey, false});
			}
			return res;
		}
		public Result InspectionTypePopupClosed(params object[] info)
		{
			// Acts only when a GridState is returned and the source id is still in session; the id
			// is removed so it is used once.
			if (info != null && info.Length > 0 && info[0] is GridState
				&& VContext.Session[SessionPopupSource] != null) 
			{
				string id = (string)VContext.Session[SessionPopupSource];
				VContext.Session.Remove(SessionPopupSource);
				// Took the selected inspection type out of the record 
				GridState gs = info[0] as GridState;
				if (gs != null && gs.SelectedRows.Count > 0)
				{
					foreach (GridState.GridRow gr in gs.SelectedRows)
					{
						foreach (GridState.GridCell grCells in gr.Cells)
						{
							// Every selected row writes to the same control, so with several rows
							// the last one wins.
							if (grCells.Column.ID != null && grCells.Column.Bind.CompareTo("InspectionType.Code") == 0)
							{
								SetControlValue(id, grCells.Value.ToString());
							}
						}
					}
				}
			}
			return Result.Success;
		}
		private Result ValidateTypes()
		{
			Result res = Result.Success;
			bool bValid = false;

			// obtain the license and inspection type
			string stRequest = (string)GetControlValue(GetDecoratedName("APTypeEditBox"));
			string stInsp = (string)GetControlValue(GetDecoratedName("ebInspType"));
				
			// if the license type is not empty nor a space
			//		query information and validate inspection type 
			//		against license type, error if invalid
			if(stRequest != null && stRequest.Length >0  && stRequest.CompareTo(" ")!= 0)
			{
				// Create component
				IApplicationType appType = (IApplicationType)NewComponent("Welririx.CDR.Use.ApplicationType");
				if (appType != null)
				{
					// Load the record
					appType.ApplicationType = stRequest;
					res = appType.LoadByID();

					// if appType is loaded and not empty
					if (res.IsSuccess && !res.IsNoDataFound)
					{
						// if inspection type is not empty nor a space
						if(stInsp != null && stInsp.Length >0 && stInsp.CompareTo(" ")!=0)
						{
							// inspect IApplicationType collection for the inspection
							foreach (IInspectionType insp in appType.InspectionTypes)
							{
								if (insp.Code == stInsp)
								{
									bValid = true;
									// break out of loop after finding a match
									break;
								}
							}
						}
						else	// Else the inspection is empty or a space, because we know
								//		the license is valid and the inspection does not
								//		need to be validated, there is no error
						{
							// A blank inspection type is accepted once the license type has
							// loaded.
							bValid = true;
						}

						if (!bValid)
						{
							string body = "";
							LoadLocalString(ref body, "InvalidInspType");
							res = new Result(m_nInvalidInspType, ResultSeverity.Error, body);
						}
					}
					// else if license type is not found, return error invalid type selection
					else if (res.IsNoDataFound)
					{
						string body = "";
						LoadLocalString(ref body, "InvalidLicType");
						res = new Result(m_nInvalidLicType, ResultSeverity.Error, body);
					}
				}
			}
			
			return res;
		}

		private Result GetFieldValues()
		{
			Result res = Result.Success;
			m_PeriodicConfig = (PeriodicUseBatchConfig) GetStateValue("ConfigData");

			if(m_PeriodicConfig != null)
			{
				m_PeriodicConfig.ApplicationType = (string) GetControlValue(GetDecoratedName("APTypeEditBox"));
				m_PeriodicConfig.InspectionType = (string) GetControlValue(GetDecoratedName("ebInspType"));
				// The number controls must return boxed ints or this cast throws.
				m_PeriodicConfig.nNumOfDays = (int) GetControlValue(GetDecoratedName("ebNumOfDays"));
				m_PeriodicConfig.nNumOfRecsToCommit = (int) GetControlValue(GetDecoratedName("ebNumOfRec"));

				// Validation runs on the new values; state is written only on success, so rejected
				// input never replaces the saved config.
				res = ValidateTypes();

				// only save the state if this is true
				if(res.IsSuccess)
				{
					SaveStateValue("ConfigData", m_PeriodicConfig);
				}
			}
			return res;
		}

		private Result SetFieldValues()
		{
			Result res = Result.Success;
			m_PeriodicConfig = (PeriodicUseBatchConfig) GetStateValue("ConfigData");			
			if(m_PeriodicConfig != null)
			{
				SetControlValue("APTypeEditBox", m_PeriodicConfig.ApplicationType);
				SetControlValue("ebInspType", m_PeriodicConfig.InspectionType);
				SetControlValue("ebNumOfRec", m_PeriodicConfig.nNumOfRecsToCommit.ToString());
				SetControlValue("ebNumOfDays", m_PeriodicConfig.nNumOfDays.ToString());		
			}
			return res ;
		}

	}
	#endregion
}

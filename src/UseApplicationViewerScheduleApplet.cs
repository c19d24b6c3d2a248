using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

namespace Welririx.CDR.Use
{
    /// <summary>
    /// Summary description for UseApplicationViewerScheduleApplet.
    /// </summary>
    public class UseApplicationViewerScheduleApplet : ChildVisualApplet
	{
		/// <summary>
		/// This holds the same id as m_INSPECTIONSCHEDULE, and InitialLoad uses the literal
		/// directly. All three name one CompList entry, so they must change together.
		/// </summary>
		private const string m_InspectionScheduleCompId = "InspectionSchedule";
		private const string m_INSPECTIONSCHEDULE = "InspectionSchedule";
		private const string m_APPLICATION = "UseApplication";

        #region Properties

        /// <summary>
        /// Returns the ASPX page defining UIs.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                return PagePath + "/UseApplicationViewerScheduleEdit.aspx";
            }
        }
        #endregion

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

		/// <summary>
		/// The application goes into CompList before the schedule so that the popup can read its
		/// type. The overload below may add the schedule's own application under the same id.
		/// </summary>
		public Result InitView(IPeriodicInspectionSchedule oInspectionSchedule, IUseApplication oUseApplication)
	    {
		    //I need the Use Application In the Comp List to make a correct addition of PIS when I combine the schedule
		    //with the schedule's selected from the Possible Inspection Type list
		    CompList.Add(oUseApplication, m_APPLICATION);
		    
			return InitView(oInspectionSchedule);
	    }

	    protected override Result InitialLoad()
	    {
		    IPeriodicInspectionSchedule oPIS = (IPeriodicInspectionSchedule)CompList.GetByID("InspectionSchedule");

		    if (oPIS != null)
	        {
		        // Throughout this class, a key of 1 or less means the schedule is not yet saved.
		        // Only then may the user pick the inspection type.
		        if (oPIS.PeriodicInspectionScheduleKey <= 1)
		        {
			        EditBox oInspType = (EditBox)FindControl("ebInspectionType");
			        if (oInspType != null)
			        {
				        oInspType.Enabled = true;
			        }
		        }
	        }
	        return base.InitialLoad();
	    }

	    public Result InitView(IPeriodicInspectionSchedule oInspectionSchedule)
		{
			Result oResult = Result.Success;
			try
			{

				//setting the Application manually if there is a new Inspection Schedule.
				if(oInspectionSchedule.PeriodicInspectionScheduleKey <= 1 &&  oInspectionSchedule.UseApplication != null)
				{
				CompList.Add(oInspectionSchedule.UseApplication, m_APPLICATION);
				}

                CompList.Add(oInspectionSchedule, m_INSPECTIONSCHEDULE);
				if (oInspectionSchedule != null)
				{
					//open the inspection schedule modal view
					oResult = OpenModalWindow(PageUrl, 800, 626, "Periodic Inspection Schedule");
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}
			return oResult;
		}

		public Result OnSaveInspectionSchedule()
		{
			Result oResult = Result.Success;
            bool bValid = true;
			bool bChange = false; //this indicates whether Starting Date changed or not

			try
			{
			    IPeriodicInspectionSchedule oPIS = (IPeriodicInspectionSchedule)CompList.GetByID(m_InspectionScheduleCompId);

                //validate the Inspection Type before adding.
                if (oPIS != null && oPIS.PeriodicInspectionScheduleKey <= 1)
                {
                    // Only new schedules are checked against the application type's setups. For
                    // updates bValid stays true.
                    oResult += ValidateBeforeAdd(out bValid);
                }

                if (bValid)
                {
				    //validate the user inputs on the page
				    if (ValidatePageControls())
				    {
					    if (oPIS != null)
					    {
						    //if this is an update operation, check whether the Starting Date changed
						    if (oPIS.PeriodicInspectionScheduleKey > 1 && oPIS.TimeSchedule.TimeScheduleKey > 1)
						    {
							    ITimeSchedule oTS = (ITimeSchedule) NewComponent("Welririx.Resources.TimeSchedule");
							    if (oTS != null)
							    {
								    oTS.TimeScheduleKey = oPIS.TimeSchedule.TimeScheduleKey;
								    oResult = oTS.LoadByKey();

								    // Only the date part is compared, so a change in time of day
								    // alone does not count as a change.
								    if (((DateTime)GetControlValContaining("ebStartingDate")).Date != oTS.StartingDate.Date) 
                                    {
									    bChange = true;
								    }
							    }
						    }
						    

						    //save the other form controls
						    if (oResult.IsSuccess)
						    {
							    // This runs only if the stored time schedule loaded. A failed load
							    // stops the save here.
							    oResult = ValidateChildApplets();
						    }

						    if (oResult.IsSuccess)
						    {
						        //load the Inspection Schedule Key
							    int iInspectionScheduleKey = oPIS.PeriodicInspectionScheduleKey;

							    if (iInspectionScheduleKey > 1)
							    {
								    //update the Inspection Schedule

								    if (bChange)
								    {
                                        //update the original time schedule with the new scheduled date (so that it is
                                        //used [over] the first time line).
									    oResult = oPIS.TimeSchedule.LoadByKey();
									    if (oResult.IsSuccess)
									    {
										    //copy the Use StartingDate to the Inspection Schedule's 
										    oPIS.NextScheduled = oPIS.TimeSchedule.StartingDate;

										    //Before Update, make sure we set the time schedule with the new date.
										    oPIS.TimeSchedule.NextScheduleDate = oPIS.TimeSchedule.StartingDate;
										    oResult = oPIS.TimeSchedule.Update();

									    }
								    }

									//there is no Process collection passed, so don't go down the process collection
                                    oPIS.ProcessCollectionsRecursively = false;
									if (oResult.IsSuccess)
									{
										//now update the process schedule
										oResult = oPIS.Update();
									}
								}
								else
								{
									//process collections will be added
									oPIS.ProcessCollectionsRecursively = true;

									//re-calculate the next scheduled at the Time Schedule's Starting date
                                    oPIS.NextScheduled = oPIS.TimeSchedule.StartingDate;

									//Before Update, make sure we set the time schedule with the new date.
                                    oPIS.TimeSchedule.NextScheduleDate = oPIS.TimeSchedule.StartingDate;

									//update the time schedule (because the next schedule date is reset).
                                    oResult = oPIS.TimeSchedule.Update();
								    
									if (oResult.IsSuccess)
									{
										//add a new Inspection Schedule
										oResult = oPIS.Add();
									}
								}

								if (oResult.IsSuccess)
								{
									//close the modal view with the updated Schedule
									oResult = CloseModalView(oPIS);
								}
							}

						}

                    }
                }
			    else
			    {
                    SetValidationMessage("ebInspectionType", "No Periodic Inspection Schedule defined for this inspection type");
			    }
			}
			catch (Exception e)
			{
				// Exceptions are shown to the user and the last result is still returned.
				OpenErrorBox(e);
			}
			return oResult;
		}

		public Result OnCloseInspectionSchedule()
		{
			return CloseModalView();
		}

		private Result SaveTimeSchedule()
		{
			Result oResult = Result.Success;
			try
			{
				VisualDelegate oChildAppletDelegate = FindChild("Welririx.Resources.TimeSchedulingApplet");
				if (oChildAppletDelegate != null)
				{
					// The child's OnValidate result is returned as is.
					return CallChildApplet(oChildAppletDelegate, "OnValidate");
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return oResult;
		}

		/// <summary>
		/// This returns 0 when the child applet is missing, has no key or throws. The property must
		/// hold a boxed int.
		/// </summary>
		private int GetTimeScheduleKey()
		{
			int nKey = 0;

			try
			{
				VisualDelegate oChildAppletDelegate = FindChild("Welririx.Resources.TimeSchedulingApplet");
				if (oChildAppletDelegate != null)
				{
					object oKey = GetDelegateProperty(oChildAppletDelegate, "PrimaryKey");
					if (oKey != null)
					{
						nKey = (int)oKey;
					}
				}
			}
			catch (Exception e)
			{
				OpenErrorBox(e);
			}
			return nKey;
		}

		public Result OnInspectionTypePopup()
		{
			Result oResult = Result.Success;
			IUseApplication oUse = (IUseApplication) CompList.GetByID(m_APPLICATION);

			if (oUse != null)
			{
				// The type is loaded on demand because its key is passed to the popup.
				if (!oUse.ApplicationType.IsLoaded)
				{
					oUse.ApplicationType.Load();
				}

				// When the popup closes, PeriodicSchedulesPopupClosed is called with its grid
				// state.
				oResult = CallChildApplet("Welririx.CDR.Use.UsePeriodicSchedulesPopupApplet", new EventDelegate(PeriodicSchedulesPopupClosed), true, oUse.ApplicationType.ApplicationTypeKey);
			}

			return oResult;
		}

		public Result PeriodicSchedulesPopupClosed(params object[] info)
		{
			// Anything other than a GridState in the first slot is ignored. The method always
			// reports success.
			if(info!=null && info.Length > 0 && (info[0] is GridState))
			{
                GridState gridStateRes = info[0] as GridState;
                IPeriodicInspectionSchedule oPIS = (IPeriodicInspectionSchedule)CompList.GetByID(m_INSPECTIONSCHEDULE);

                if ((gridStateRes != null) && (gridStateRes.SelectedRows.Count > 0))
                {
                    //Loop through each selected row
                    foreach (GridState.GridRow oRow in gridStateRes.SelectedRows)
                    {
                        //Loop through each cell of the selected row
                        foreach (GridState.GridCell gcCell in oRow.Cells)
                        {
                            //Need to know the cell ID so that we know which field we're processing
                            if (gcCell.Column.ID != null)
                            {
                                // Columns are matched by a substring of their Bind text. With
                                // several rows selected, the last row's values win.
                                if (gcCell.Column.Bind.IndexOf("InspectionType.InspectionTypeKey") != -1)
                                {
                                    int iTypeKey = int.Parse(gcCell.Value.ToString());
                                    // Keys of 1 or less are ignored, in line with the rule that
                                    // such keys are unset.
                                    if (iTypeKey > 1)
                                    {
                                        if (oPIS != null)
                                        {
                                            oPIS.InspectionType.InspectionTypeKey = iTypeKey;
                                        }
                                    }
                                }
                                else if (gcCell.Column.Bind.IndexOf("InspectionType.Code") != -1)
                                {
                                    //show the selected Inspection Type's code
                                    SetControlValue("ebInspectionType", gcCell.Value.ToString());
                                }
                            }
                        }
                    }
                }
			}
            return Result.Success;
		}

        /// <summary>
        /// Make sure the Use Application has a Type with a related setup.
        /// </summary>
        /// <returns></returns>
        private Result ValidateBeforeAdd(out bool bFound)
        {
            //this is a new periodic inspection schedule (assuming the inspection type, and the schedule is "selected up")
            Result oResult = Result.Success;
            bFound = false;

            IPeriodicInspectionSchedule oPIS = (IPeriodicInspectionSchedule)CompList.GetByID(m_InspectionScheduleCompId);
            // An empty code, or a code that is one space, skips the lookup, so the caller shows
            // the "no schedule" message.
            if (oPIS.InspectionType != null && oPIS.InspectionType.Code.Length > 0 && oPIS.InspectionType.Code.CompareTo(" ") != 0)
            {
                oPIS.InspectionType.ApplicationType = oPIS.UseApplication.ApplicationType;
                oResult += oPIS.InspectionType.LoadByID();

                //Load the Use Type and its collection.
                IApplicationType oUseType = (IApplicationType)NewComponent("Welririx.CDR.Use.ApplicationType");
                if (oUseType != null)
                {
                    oUseType.ApplicationTypeKey = oPIS.UseApplication.ApplicationType.ApplicationTypeKey;
                    // Type keys of 1 or less are treated as unset, and bFound stays false.
                    if (oUseType.ApplicationTypeKey > 1)
                    {
                        //load Use Type's Setups.
                        oResult += oUseType.LoadByKey();
                        if (oResult.IsSuccess)
                        {
                            //find the setup, using the selected Inspection Type's code.
                            foreach (IPeriodicInspectionScheduleSetup oPISSetup in oUseType.PeriodicInspectionScheduleSetups)
                            {
                                // This uses string.CompareTo, which is culture-sensitive and
                                // case-sensitive. The first matching setup wins.
                                if (oPISSetup.InspectionType.Code.CompareTo(oPIS.InspectionType.Code) == 0)
                                {
                                    // OK, the Inspection Type maps to the Use's Application (Type).
                                    bFound = true;

                                    //set the setup identity into the new PIS
                                    oPIS.PeriodicInspectionScheduleSetup.PeriodicInspectionScheduleSetupKey = oPISSetup.PeriodicInspectionScheduleSetupKey;
                                    break;
                                }
                            }
                        }
                    }
                }


            }
            // Results from the loads are combined with +=, so one failure marks the whole result.
            return oResult;
        }

    }
}

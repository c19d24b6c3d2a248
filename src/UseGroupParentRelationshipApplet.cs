/*
 * Drives a modal page that makes one chosen application the parent of each application in a set.
 * InitView loads the applications by key and registers them in CompList, together with an empty
 * relationship component bound to the page. OnParentChildSave later fetches both by those same
 * names. For each application, ValidateNewRelationShip checks the proposed parent number, and its
 * code decides the next step: AddRelationship inserts a new link, UpdateRelationship appends
 * comments to an existing one, or the save stops with a message. All writes run inside one named
 * transaction that is committed or rolled back as a whole.
 */
using System;
using System.Web.UI.WebControls;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

using Welririx.CDR;

namespace Welririx.CDR.Use
{
	public class UseGroupParentRelationshipApplet : ChildVisualApplet
	{
		/// <summary>
		/// Codes handed back through the errorCode parameter of ValidateNewRelationShip;
		/// OnParentChildSave treats None and AlreadyParent as saveable and any other code as a
		/// reason to stop.
		/// </summary>
		struct ValidationErrors
		{
			public const int None				= 0;
			public const int NoAppExists	= 1;
			public const int SelfRelationship	= 2;
			public const int AlreadyChild	= 3;
			public const int AlreadyParent	= 4;
			public const int Expired	= 5;
		}

		/// <summary>
		/// Fallback messages used when LoadLocalString finds no localized text under the matching
		/// name; the {0} and {1} placeholders are filled with String.Format in
		/// ValidateNewRelationShip.
		/// </summary>
		private	const	string	NoAppExists		= "Application does not exist.";
		private	const	string	SelfRelationship	= "Cannot set the parent relationship with itself. (Application #{0})";
		private	const	string	AlreadyChild	= "Cannot set Application #{0} as a parent because it is already associated as a child to Application #{1}.";
		private	const	string	AlreadyParent	= "Application is already set as the parent.";
		private	const	string	Expired			= "Expired application";
		private	const	string	PAGETITLE		= "Parent Relationship";
		
		/// <summary>
		/// InitView registers components under UseApplicationS and BOUNDCOMPONENT, and
		/// OnParentChildSave looks them up by the same names, so these must stay in step.
		/// </summary>
		private	const	string	COLLECTIONMONIKER	= "Welririx.CDR.Use.UseApplicationCollection";
		private	const	string	UseApplicationS		= "UseApplications";
		
		private	const	string	COMPONENTMONIKER		= "Welririx.CDR.Use.ParentChildRelationship";
		private	const	string	BOUNDCOMPONENT			= "ParentChildRelationship";

		private	const	string	APPLICATIONMONIKER		= "Welririx.CDR.Use.UseApplication";

		public UseGroupParentRelationshipApplet()
		{
		}

        protected override string PageUrl
        {
            get { return PagePath + "/UseGroupParentRelationship.aspx"; }
        }

		///	<summary>
		///		The session variable used to store the calling source ID (window number)
		///	</summary>
        protected string SessionPopupSource
		{
			get
			{
				// Scoped by instance id so separate windows of this applet keep separate source
				// entries; PopupClosed reads the entry to know which control to fill.
				return VContext.InstanceId + "_SOURCE";
			}
		}
		

		/// <summary>
		/// Loads each key into its own application component and keeps only those whose load
		/// succeeds with data, so unknown keys are dropped without notice. If either component
		/// cannot be created, no window opens and the current result is returned. Exceptions show
		/// an error box instead of propagating.
		/// </summary>
		public Result InitView(ArrayList keys)
		{
			Result oResult = Result.Success;
			try
			{
				IParentChildRelationship parentChildRelationship =
					(IParentChildRelationship)NewComponent(COMPONENTMONIKER);
				if( null != parentChildRelationship )
				{
					IUseApplicationCollection applications = (IUseApplicationCollection)NewComponent(COLLECTIONMONIKER);
					if( null != applications )
					{

						IUseApplication application;
						foreach (int	nKey in keys)
						{
							application = (IUseApplication)NewComponent(APPLICATIONMONIKER);
							if( null != application )
							{
								application.UseApplicationKey = nKey;
								// oResult is overwritten for each key and a failing load does not
								// stop the loop; once the loop ends, the value returned is the
								// modal-window result.
								oResult = application.LoadByKey();
								if( oResult.IsSuccess && !oResult.IsNoDataFound )
								{
									applications.Add(application);
								}
							}
						}

						CompList.Add(applications, UseApplicationS);

						// Registered empty here; OnParentChildSave later reads its
						// ParentApplication and Comments, so whatever the page binds into it is
						// what gets saved.
						CompList.Add(parentChildRelationship, BOUNDCOMPONENT);

						oResult = OpenModalWindow(this.PageUrl, 600, 366, PAGETITLE);
					}
				}
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return oResult;
		}

		protected override Result InitialLoad()
		{
			Result oResult = Result.Success;
			try
			{
				oResult = base.InitialLoad();
			}
			catch(Exception e)
			{
				OpenErrorBox(e);
			}

			return oResult;
		}

		/// <summary>
		/// Same as UseApplicationsPopup except that it passes an extra false argument to the popup
		/// applet.
		/// </summary>
		public Result UseApplicationsPopupWithoutExpired()
		{
			Result oResult = Result.Success;

            this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
            oResult = CallChildApplet("Welririx.CDR.Use.UseApplicationsPopupApplet", new EventDelegate(PopupClosed), new object[] { true, false });

			return oResult;
		}

		public Result UseApplicationsPopup()
		{
			Result oResult = Result.Success;

			// Records which control opened the popup so PopupClosed can write the chosen key back
			// to it.
			this.VContext.Session[this.SessionPopupSource] = this.VContext.SourceID;
			oResult = CallChildApplet("Welririx.CDR.Use.UseApplicationsPopupApplet", new EventDelegate(PopupClosed), new object[] {true});

			return oResult;
		}

		/// <summary>
		/// Callback for both popup launchers. It acts only when the first argument is a GridState.
		/// In that case it reads and removes the stored source id from session, then sets the
		/// grid's SelectedKey, as a string, into that control. Any other input returns Success and
		/// leaves the session entry in place.
		/// </summary>
		public Result PopupClosed(params object[] info)
		{
			bool bPopupInfoIsValid = info != null && info.Length > 0 && info[0] is GridState;

			if( bPopupInfoIsValid )
			{
				string sIdentifier = (string)this.VContext.Session[this.SessionPopupSource];
				this.VContext.Session.Remove(this.SessionPopupSource);

				GridState state = info[0] as GridState;
				if (null != state)
				{
					if( 0 < state.SelectedRows.Count )
					{

						foreach (GridState.GridRow row in state.SelectedRows)
						{
							foreach (GridState.GridCell cell in row.Cells)
							{
								if (cell.Column.ID != null &&
									cell.Column.Bind.CompareTo("UseApplication.UseApplicationKey") == 0)
								{
									int.Parse(cell.Value.ToString());
									break;           
								}
							}
						}
					}

					return SetControlValue(sIdentifier, Converter.CastToString(state.SelectedKey));
				}
			}

			return Result.Success;
		}

		/// <summary>
		/// Runs these checks in order: the number must load an application, must differ from app's
		/// own number, must not be expired, must not already be a child of app, and must not
		/// already be its parent. The first failing check sets errorMsg and errorCode and returns.
		/// Both are reset on entry, so they hold an empty string and None when every check passes.
		/// </summary>
		public Result ValidateNewRelationShip(IUseApplication app, string addedNumber, ref string errorMsg, ref int errorCode)
		{
			Result oResult = Result.Success;

			IUseApplication theApp = (IUseApplication)NewComponent(APPLICATIONMONIKER);
			theApp.ApplicationNumber = addedNumber;
			errorMsg = "";
			errorCode = ValidationErrors.None;

			// Loads by ApplicationNumber; the loaded application's expiry date is checked further
			// down.
			oResult = theApp.Load();
			if( oResult.IsNoDataFound )
			{
				Result messageStatus = LoadLocalString(ref errorMsg, "NoAppExists");
				if( messageStatus.IsNoDataFound )
				{
					errorMsg = NoAppExists;
				}
				errorCode = ValidationErrors.NoAppExists;
				return oResult;
			}
			else if( app.ApplicationNumber == addedNumber )
			{
				Result messageStatus = LoadLocalString(ref errorMsg, "SelfRelationship");
				if( messageStatus.IsNoDataFound )
				{
					errorMsg = SelfRelationship;
				}
				
				// The localized text must carry the same {0} placeholder as the fallback; it is
				// filled with the application's own number.
				errorMsg = String.Format(errorMsg, app.ApplicationNumber);

				errorCode = ValidationErrors.SelfRelationship;
				// Builds a new Result with code 100 that carries the load result's severity,
				// description and exception, then merges the load result in with +=; the child and
				// parent checks return the same way.
				Result	oTmp = new Result(100,oResult.Severity,oResult.Description,oResult.Exception);
				oTmp += oResult;
				return oTmp;
			}			




			DateTime oDate=DateTime.Now;
            DateTime dZeroDate = DateTime.Parse("01/01/0001");

            // An expiry date equal to 01/01/0001, the default DateTime, counts as no expiry.
            // Otherwise only dates are compared, so a parent that expires today already fails.
            if (theApp.ExpireDateTime.Date != dZeroDate.Date)
            {
                if (oDate.Date >= theApp.ExpireDateTime.Date)
                {
                    Result messageStatus = LoadLocalString(ref errorMsg, "Expired");
                    if (messageStatus.IsNoDataFound)
                    {
                        errorMsg = Expired;
                    }
                    errorCode = ValidationErrors.Expired;
                    // Unlike the other failed checks, this returns Result.NoDataFound rather than
                    // the code-100 result.
                    return Result.NoDataFound;
                }

            }
			



			IParentChildRelationshipBase relation;

			// Rejects the number if it already appears as a child of app; the message takes the
			// added number as {0} and app's number as {1}.
			foreach (IParentChildRelationship	rel in app.ChildrenRelationships)
			{
				relation = (IParentChildRelationshipBase)rel;
				
				if( relation.ChildApplication.ApplicationNumber == addedNumber )
				{
					Result messageStatus = LoadLocalString(ref errorMsg, "AlreadyChild");
					if( messageStatus.IsNoDataFound )
					{
						errorMsg = AlreadyChild;
					}

					errorMsg = String.Format(errorMsg, addedNumber, app.ApplicationNumber);


					errorCode = ValidationErrors.AlreadyChild;
					Result	oTmp = new Result(100,oResult.Severity,oResult.Description,oResult.Exception);
					oTmp += oResult;
					return oTmp;
				}
			}

			// OnParentChildSave does not treat AlreadyParent as a failure: it sends that
			// application to UpdateRelationship instead of adding a second link.
			foreach (IParentChildRelationship	rel in app.ParentRelationships)
			{
				relation = (IParentChildRelationshipBase)rel;
				
				if( relation.ParentApplication.ApplicationNumber == addedNumber )
				{
					Result messageStatus = LoadLocalString(ref errorMsg, "AlreadyParent");
					if( messageStatus.IsNoDataFound )
					{
						errorMsg = AlreadyParent;
					}

					errorCode = ValidationErrors.AlreadyParent;
					Result	oTmp = new Result(100,oResult.Severity,oResult.Description,oResult.Exception);
					oTmp += oResult;
					return oTmp;
				}
			}


			return oResult;
		}

		/// <summary>
		/// Points the shared relationship at app as its child and inserts it. The save loop reuses
		/// the same relation instance for every application, so only ChildApplication changes
		/// between calls. On success, app's ParentRelationships collection is cleared and reloaded
		/// for its key so it shows the new link.
		/// </summary>
		public Result AddRelationship(IUseApplication app, IParentChildRelationship relation)
		{
			Result oResult = Result.Success;

			relation.ChildApplication.UseApplicationKey = app.UseApplicationKey;

			oResult = relation.Add();
			if( oResult.IsSuccess )
			{
				app.ParentRelationships.Clear();
				app.ParentRelationships.ChildApplication = app.UseApplicationKey;
				app.ParentRelationships.LoadByID();
			}

			return oResult;
		}

		public Result UpdateRelationship(IUseApplication app, IParentChildRelationship relation)
		{
			Result oResult = Result.Success;

			// Returns Success without writing when no comments were entered. Otherwise it loads
			// the existing link by parent and child and appends the new text after two <BR> tags:
			// existing "A" plus new "B" becomes "A<BR><BR>B". If that link is not found, nothing
			// is written and Success is returned.
			if( relation.Comments.Length > 0 )
			{
				IParentChildRelationship theRelation = 
					(IParentChildRelationship)NewComponent(COMPONENTMONIKER);
				
				if( null != theRelation )
				{
					theRelation.ParentApplication = relation.ParentApplication;
					theRelation.ChildApplication = app;

					Result messageStatus = theRelation.Load();

					if( messageStatus.IsSuccess && !messageStatus.IsNoDataFound )
					{
						theRelation.Comments = theRelation.Comments + "<BR><BR>" + relation.Comments;

						oResult = theRelation.Update();
						if( oResult.IsSuccess )
						{
							app.ParentRelationships.Clear();
							app.ParentRelationships.ChildApplication = app.UseApplicationKey;
							app.ParentRelationships.LoadByID();
						}
					}
				}
				else
				{
					oResult = new Result(100, ResultSeverity.FAIL, "UpdateRelationship: Unable to allocate a ParentChildRelationship object.");
				}
			
			}
			
			return oResult;
		}

		public Result OnParentChildSave()
		{
			Result oResult = Result.Success;
			
			IParentChildRelationship	parentChildRelationship = 
				(IParentChildRelationship)CompList.GetByID(BOUNDCOMPONENT);

			IUseApplicationCollection	applications =
				(IUseApplicationCollection)CompList.GetByID(UseApplicationS);

			string	sErrorMsg = "";
			int		nErrorCode = 0;

			// When page control validation fails, nothing is saved and Success is returned.
			if (ValidatePageControls())
			{
				// The transaction name must match in BeginTransaction, CommitTransaction and
				// RollBackTransaction.
				applications.BeginTransaction("UpdateParent");
				foreach (IUseApplication app in applications)
				{
					oResult = ValidateNewRelationShip(app, parentChildRelationship.ParentApplication.ApplicationNumber, ref sErrorMsg, ref nErrorCode);
					if( oResult.IsSuccess && nErrorCode == ValidationErrors.None )
					{
						oResult = AddRelationship(app, parentChildRelationship);
					}
					else if (nErrorCode == ValidationErrors.AlreadyParent)
					{
						oResult = UpdateRelationship(app, parentChildRelationship);
					}					
					else
					{
						// On any other code, the message is shown against the ebAppNo control and
						// the loop ends, so later applications are not processed.
						if( sErrorMsg.Length > 0 )
						{
							SetValidationMessage(GetDecoratedName("ebAppNo"), sErrorMsg);
						}
						break;
					}
					if (!oResult.IsSuccess)
					{
						break;
					}
				}
				// nErrorCode holds the code of the last application validated, so stopping on any
				// other code leads to a rollback even when oResult reports success. The modal
				// closes only after a successful commit.
				if (oResult.IsSuccess)
				{
					if (nErrorCode == ValidationErrors.None || nErrorCode == ValidationErrors.AlreadyParent)
					{
						oResult = applications.CommitTransaction("UpdateParent");
						if (oResult.IsSuccess)
						{
							oResult = CloseModalView(true);
						}
					}
					else
					{
						oResult += applications.RollBackTransaction("UpdateParent");
					}
				}
				else
				{
					oResult += applications.RollBackTransaction("UpdateParent");
				}

			}

			return oResult;
		}


		public Result OnRelationClose()
		{
			Result oResult = Result.Success;

			oResult = CloseModalView(true);

			return oResult;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
			// Also drops the popup source entry in case the popup never returned through
			// PopupClosed.
			this.VContext.Session.Remove(this.SessionPopupSource);
		}
	}
}

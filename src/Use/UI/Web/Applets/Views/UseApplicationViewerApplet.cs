/*
 * Applies the current application's per-state field constraints and the signed-in user's access
 * rights to the controls of an application viewer applet. Each method looks up the application
 * stored under m_APPL in CompList and leaves the page alone when none is found. The job
 * description method asks GetConstraint for one constraint per field, keyed by the application's
 * process state key, and then hides the matching controls or marks them required. The applicant,
 * site, employee and related-record methods build access-right paths from the application type and
 * status code, then set each grid's visibility and its add, delete and edit permissions. When
 * NextPrevOrInitialLoad is "I" they change live Grid controls; for any other value they change the
 * stored GridState, and results from calls such as ShowControl are combined into one Result with
 * +=.
 */
using Welririx.CDR.Dataset;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.CDR.Use {
    public partial class UseApplicationViewerApplet: Welririx.CDR.ApplicationViewerBaseApplet {
        /// <summary>
        /// This method will set the access on apply job description area.
        /// </summary>
        /// <returns>Result of operation.</returns>
        private Result SetAccessOnJobDescriptionArea() {
            // res is never changed below, so the caller always gets Result.Success; all effects of
            // this method are on control properties.
            Result res = Result.Success;
            
            // A null from GetByID passes through the cast as null and skips every constraint,
            // while an object that is not an IUseApplication makes the direct cast throw.
            IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
            //We will only check constraints if there's an existing application
            if((application != null) && (application.ProcessState.ProcessStateKey > (int)ProcessStateKeyEnum.Undefined)) {
                // One variable is reused for every field; each GetConstraint call overwrites it
                // before it is tested, so no value carries over from one section to the next.
                CDRConstraintsEnum consVal;
                //"Work Type" section
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppWorkType);
                // Only Hidden and Mandatory change anything; any other constraint value, for
                // example ReadOnly, leaves the controls as the markup declared them.
                if(consVal == CDRConstraintsEnum.Hidden) {
                    // GetDecoratedName turns the short id into the id the control carries inside
                    // this applet; FindControl may return null when the control is not on the
                    // page, which is why each result is checked before use.
                    EditBox ebWorkType = (EditBox) FindControl(GetDecoratedName("ebWorkType"));
                    if (ebWorkType != null) {
                        ebWorkType.Visible = false;
                    }
                    // The description box is hidden together with the code box, so no orphaned
                    // description shows when the field is hidden.
                    EditBox ebWorkTypeDesc = (EditBox)FindControl(GetDecoratedName("ebWorkTypeDesc"));
                    if (ebWorkTypeDesc != null) {
                        ebWorkTypeDesc.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    // Under Mandatory only the code box is made required; the description box
                    // keeps its own setting.
                    EditBox ebWorkType = (EditBox) FindControl(GetDecoratedName("ebWorkType"));
                    if (ebWorkType != null) {
                        ebWorkType.Required = true;
                    }
                }
                //"Occupancy Type" section
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppOccupancyType);
                // Same rule as Work Type: Hidden hides both the code box and its description box,
                // and Mandatory requires only the code box.
                if(consVal == CDRConstraintsEnum.Hidden) {
                    EditBox ebOccupancyType = (EditBox) FindControl(GetDecoratedName("ebOccupancyType"));
                    if (ebOccupancyType != null) {
                        ebOccupancyType.Visible = false;
                    }
                    EditBox ebOccupancyTypeDesc = (EditBox) FindControl(GetDecoratedName("ebOccupancyTypeDesc"));
                    if (ebOccupancyTypeDesc != null) {
                        ebOccupancyTypeDesc.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    EditBox ebOccupancyType = (EditBox) FindControl(GetDecoratedName("ebOccupancyType"));
                    if (ebOccupancyType != null) {
                        ebOccupancyType.Required = true;
                    }
                }
                //"Use Area" section
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppUseArea);
                // Use Area has a single box, so Hidden and Mandatory both act on that one control.
                if(consVal == CDRConstraintsEnum.Hidden) {
                    EditBox ebUseArea = (EditBox) FindControl(GetDecoratedName("ebUseArea"));
                    if (ebUseArea != null) {
                        ebUseArea.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    EditBox ebUseArea = (EditBox) FindControl(GetDecoratedName("ebUseArea"));
                    if (ebUseArea != null) {
                        ebUseArea.Required = true;
                    }
                }
                //"Application Name" section
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppAppName);
                // Application Name follows the single-box pattern: Hidden sets Visible false and
                // Mandatory sets Required true.
                if(consVal == CDRConstraintsEnum.Hidden) {
                    EditBox ebApplicationName = (EditBox) FindControl(GetDecoratedName("ebApplicationName"));
                    if (ebApplicationName != null) {
                        ebApplicationName.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    EditBox ebApplicationName = (EditBox) FindControl(GetDecoratedName("ebApplicationName"));
                    if (ebApplicationName != null) {
                        ebApplicationName.Required = true;
                    }
                }
                //"Priority" section
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppPriority);
                // Priority has a code box and a description box, handled like Work Type and
                // Occupancy Type.
                if(consVal == CDRConstraintsEnum.Hidden) {
                    EditBox ebPriority = (EditBox) FindControl(GetDecoratedName("ebPriority"));
                    if (ebPriority != null) {
                        ebPriority.Visible = false;
                    }
                    EditBox ebPriorityDesc = (EditBox) FindControl(GetDecoratedName("ebPriorityDesc"));
                    if (ebPriorityDesc != null) {
                        ebPriorityDesc.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    EditBox ebPriority = (EditBox) FindControl(GetDecoratedName("ebPriority"));
                    if (ebPriority != null) {
                        ebPriority.Required = true;
                    }
                }
                //"No. of Plans" section
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppNoOfPlans);
                // No. of Plans is a single box under its own constraint key, AppNoOfPlans.
                if(consVal == CDRConstraintsEnum.Hidden) {
                    EditBox ebNoOfPlans = (EditBox) FindControl(GetDecoratedName("ebNoOfPlans"));
                    if (ebNoOfPlans != null) {
                        ebNoOfPlans.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    EditBox ebNoOfPlans = (EditBox) FindControl(GetDecoratedName("ebNoOfPlans"));
                    if (ebNoOfPlans != null) {
                        ebNoOfPlans.Required = true;
                    }
                }
                //"No. of Pages" section
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppNoOfPages);
                // No. of Pages is a single box checked against AppNoOfPages.
                if(consVal == CDRConstraintsEnum.Hidden) {
                    EditBox ebNoOfPages = (EditBox) FindControl(GetDecoratedName("ebNoOfPages"));
                    if (ebNoOfPages != null) {
                        ebNoOfPages.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    EditBox ebNoOfPages = (EditBox) FindControl(GetDecoratedName("ebNoOfPages"));
                    if (ebNoOfPages != null) {
                        ebNoOfPages.Required = true;
                    }
                }
                //"Declared Valuation" section
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppDeclaredValuation);
                // Declared Valuation is controlled on its own key, separate from Calculated
                // Valuation below, so one can be hidden while the other is required.
                if(consVal == CDRConstraintsEnum.Hidden) {
                    EditBox ebDeclaredValuation = (EditBox) FindControl(GetDecoratedName("ebDeclaredValuation"));
                    if (ebDeclaredValuation != null) {
                        ebDeclaredValuation.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    EditBox ebDeclaredValuation = (EditBox) FindControl(GetDecoratedName("ebDeclaredValuation"));
                    if (ebDeclaredValuation != null) {
                        ebDeclaredValuation.Required = true;
                    }
                }
                //"Calculated Valuation" section
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppCalculatedValuation);
                // Calculated Valuation is handled the same way under AppCalculatedValuation.
                if(consVal == CDRConstraintsEnum.Hidden) {
                    EditBox ebCalculatedValuation = (EditBox) FindControl(GetDecoratedName("ebCalculatedValuation"));
                    if (ebCalculatedValuation != null) {
                        ebCalculatedValuation.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    EditBox ebCalculatedValuation = (EditBox) FindControl(GetDecoratedName("ebCalculatedValuation"));
                    if (ebCalculatedValuation != null) {
                        ebCalculatedValuation.Required = true;
                    }
                }
                //"Start Date" field
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppStartDate);
                // Start Date and End Date have separate constraint keys, so a state can require
                // one date and hide the other.
                if(consVal == CDRConstraintsEnum.Hidden) {
                    EditBox ebStartDate = (EditBox) FindControl(GetDecoratedName("ebStartDate"));
                    if(ebStartDate != null) {
                        ebStartDate.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    EditBox ebStartDate = (EditBox) FindControl(GetDecoratedName("ebStartDate"));
                    if(ebStartDate != null) {
                        ebStartDate.Required = true;
                    }
                }
                //"End Date" field
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppEndDate);
                // End Date uses AppEndDate and the same Hidden and Mandatory handling as Start
                // Date.
                if(consVal == CDRConstraintsEnum.Hidden) {
                    EditBox ebEndDate = (EditBox) FindControl(GetDecoratedName("ebEndDate"));
                    if(ebEndDate != null) {
                        ebEndDate.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    EditBox ebEndDate = (EditBox) FindControl(GetDecoratedName("ebEndDate"));
                    if(ebEndDate != null) {
                        ebEndDate.Required = true;
                    }
                }
                //"Comments" field
                consVal = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppComments);
                if(consVal == CDRConstraintsEnum.Hidden) {
                    // Comments uses an HTMLComments editor plus a separate Label rather than an
                    // EditBox, so both have to be hidden for the section to disappear.
                    HTMLComments ebComments = (HTMLComments) FindControl(GetDecoratedName("ebComments"));
                    Label lblComments = (Label) FindControl(GetDecoratedName("lblComments"));
                    // The editor and the label are hidden only when both are found; if either is
                    // missing, neither one is hidden.
                    if((ebComments != null) && (lblComments != null)) {
                        ebComments.Visible = false;
                        lblComments.Visible = false;
                    }
                } else if(consVal == CDRConstraintsEnum.Mandatory) {
                    // Under Mandatory only the editor is made required; the label is left as it
                    // is.
                    HTMLComments ebComments = (HTMLComments) FindControl(GetDecoratedName("ebComments"));
                    if(ebComments != null) {
                        ebComments.Required = true;
                    }
                }
            }
            // Because every branch above only sets properties, this return is always the Success
            // value set at the start.
            return res;
        }

        /// <summary>
        /// Shows or hides the applicants grid from two access-right paths, one built on the
        /// application type and one on the status code. The value "I" selects the branch that works
        /// on the live Grid; any other value, null included, takes the GridState branch.
        /// </summary>
        private Result SetAccessOnApplicantsArea(string NextPrevOrInitialLoad) {
            Result res = Result.Success;

            // appType starts empty and is replaced by the application's type name only when an
            // application is found.
            string appType = "";
            IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
            if (application != null) {
                // The type name becomes one segment of the access-right path, e.g. type A gives
                // "CDR/Use/Application Types/A/Application/View Application/View Applicants/View
                // Applicants".
                appType = application.ApplicationType.ApplicationType;
            }
            // Both checks must pass; with no application nothing is changed and Success is
            // returned.
            if (appType != null && application != null) {
                if (NextPrevOrInitialLoad == "I") {
                    // The grid's container is found by its decorated id plus "_Outer", so
                    // ShowControl switches the whole wrapped area and not only the grid.
                    Grid gApplicants = (Grid)FindControl(GetDecoratedName("gApplicants"));
                    if (gApplicants != null) {
                        // The second path ends in the status code, e.g. code S gives ".../View
                        // Applicants/View/Status/S", so the view right can depend on the
                        // application's current status.
                        res += ShowControl(GetDecoratedName("gApplicants") + "_Outer", CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Applicants/View Applicants", "CDR/Use/Status Codes/Application/View Application/View Applicants/View/Status/" + application.UseApplicationStatus.Code));
                        // The responsible account holder column is set only on initial load; the
                        // column ids and the common application type decide which column is shown.
                        res += ShowHideRespAccountHolderGridColumn((object)gApplicants.State, (application as ICommonApplication).CommonApplicationType, PrimaryApplicantGridColumnId, RespAcctHolderGridColumnId);			
                    }
                }
                else {
                    // On a next or previous move the grid state is read from stored control values
                    // rather than from a control on the page.
                    GridState gApplicants;
                    gApplicants = (GridState)GetControlValueContaining("gApplicants");
                    if (gApplicants != null) {
                        // Only the container's visibility is refreshed on this branch; the account
                        // holder column is not set again.
                        res += ShowControl(GetDecoratedName("gApplicants") + "_Outer", CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Applicants/View Applicants", "CDR/Use/Status Codes/Application/View Application/View Applicants/View/Status/" + application.UseApplicationStatus.Code));
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Sets access on the associated-site and linked-site grids. Rights are checked with
        /// HasAccess on separate path segments, and the process-state constraints can override what
        /// the rights would allow.
        /// </summary>
        private Result SetAccessOnSitesArea(string NextPrevOrInitialLoad) {
            Result res = Result.Success;
            string appType = "";
            IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
            if (application != null) {
                appType = application.ApplicationType.ApplicationType;
            }
            if(appType != null && application != null) {
                // Both constraints are read before the existing-application check, but they only
                // take effect further down when existingApp is true.
                CDRConstraintsEnum consValAssoc = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppSAssoc);
                CDRConstraintsEnum consValLink = GetConstraint(application.ProcessState.ProcessStateKey,CDRConstraintControlEnum.AppSLink);
                // An application whose process state key is not above Undefined counts as new, and
                // for it the Hidden and ReadOnly constraints are ignored.
                bool existingApp = (application.ProcessState.ProcessStateKey > (int)ProcessStateKeyEnum.Undefined);
                if(res.IsSuccess) {
                    // The status code is read once and reused in every status-based HasAccess call
                    // below.
                    string statusCode = application.UseApplicationStatus.Code;

                    //Associated sites section
                    Grid gridAssocSites = (Grid) FindControl(GetDecoratedName("grAssocProp"));
                    if(gridAssocSites != null) {
                        // Each right is checked twice, once under Application Types with the type
                        // name and once under Status Codes with the status; &= means both must
                        // grant it. Example: type grants View and status denies it, so canView
                        // ends false.
                        bool canView = CurrentUser.HasAccess("CDR","Use","Application Types",appType,m_COMPID_Application,"View Application","View Site Property","View Associated Sites","View Associated Sites");
                        canView &= CurrentUser.HasAccess("CDR","Use","Status Codes",m_COMPID_Application,"View Application","View Site Property","View Associated Sites","View","Status",statusCode);
                        bool canAdd = CurrentUser.HasAccess("CDR","Use","Application Types",appType,m_COMPID_Application,"View Application","View Site Property","View Associated Sites","Add");
                        canAdd &= CurrentUser.HasAccess("CDR","Use","Status Codes",m_COMPID_Application,"View Application","View Site Property","View Associated Sites","Add","Status",statusCode);
                        bool canDelete = CurrentUser.HasAccess("CDR","Use","Application Types",appType,m_COMPID_Application,"View Application","View Site Property","View Associated Sites","Delete");
                        canDelete &= CurrentUser.HasAccess("CDR","Use","Status Codes",m_COMPID_Application,"View Application","View Site Property","View Associated Sites","Delete","Status",statusCode);
                        bool canUpdate = CurrentUser.HasAccess("CDR","Use","Application Types",appType,m_COMPID_Application,"View Application","View Site Property","View Associated Sites","Update");
                        canUpdate &= CurrentUser.HasAccess("CDR","Use","Status Codes",m_COMPID_Application,"View Application","View Site Property","View Associated Sites","Update","Status",statusCode);

                        // Add, delete and update permissions are set from rights alone; no
                        // constraint changes them.
                        gridAssocSites.CanAdd = canAdd;
                        gridAssocSites.CanDelete = canDelete;
                        gridAssocSites.CanEdit = canUpdate;
                        // Example: existing application with a Hidden constraint hides the grid
                        // even when canView is true; a new application with the same constraint
                        // gets Visible equal to canView.
                        if(existingApp && (consValAssoc == CDRConstraintsEnum.Hidden)) {
                            gridAssocSites.Visible = false;
                        } else {
                            gridAssocSites.Visible = canView;
                        }
                        // ReadOnly disables the whole associated-sites grid on an existing
                        // application, on top of the permissions set above.
                        if(existingApp && (consValAssoc == CDRConstraintsEnum.ReadOnly)) {
                            gridAssocSites.Enabled = false;
                        }
                    }
                    //Linked sites section
                    gridAssocSites = (Grid) FindControl(GetDecoratedName("grLinkSite"));
                    if(gridAssocSites != null) {
                        bool canView = CurrentUser.HasAccess("CDR","Use","Application Types",appType,m_COMPID_Application,"View Application","View Site Property","View Linked Sites","View Linked Sites");
                        canView &= CurrentUser.HasAccess("CDR","Use","Status Codes",m_COMPID_Application,"View Application","View Site Property","View Linked Sites","View","Status",statusCode);
                        // Linked sites follow the same visibility rule, with the link constraint
                        // in place of the associated one.
                        if(existingApp && (consValLink == CDRConstraintsEnum.Hidden)) {
                            gridAssocSites.Visible = false;
                        } else {
                            gridAssocSites.Visible = canView;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Sets employee grid permissions and visibility from access-right paths built on the
        /// application type and status code. The "I" value sends the same four checks to the live
        /// Grid; any other value sends them to the stored GridState.
        /// </summary>
        private Result SetAccessOnEmployeesArea(string NextPrevOrInitialLoad) {
            
            Result res = Result.Success;

            string appType = "";
            IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
            if(application != null) {
                appType = application.ApplicationType.ApplicationType;
            }
            if(appType != null && application != null) {
                if(NextPrevOrInitialLoad == "I") {
                    Grid gEmployees = (Grid) FindControl(GetDecoratedName("gEmployees"));
                    if(gEmployees != null) {
                        // Each permission pairs a type path ending in the action (Add, Delete,
                        // Update) with a status path holding the action plus "/Status/" and the
                        // status code.
                        gEmployees.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Employees/Add","CDR/Use/Status Codes/Application/View Application/View Employees/Add/Status/" + application.UseApplicationStatus.Code);
                        gEmployees.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Employees/Delete","CDR/Use/Status Codes/Application/View Application/View Employees/Delete/Status/" + application.UseApplicationStatus.Code);
                        gEmployees.CanEdit = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Employees/Update","CDR/Use/Status Codes/Application/View Application/View Employees/Update/Status/" + application.UseApplicationStatus.Code);
                        // Visibility goes through ShowControl on the "_Outer" container, and its
                        // Result is added to res.
                        res += ShowControl(GetDecoratedName("gEmployees") + "_Outer",CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Employees/View Employees","CDR/Use/Status Codes/Application/View Application/View Employees/View/Status/" + application.UseApplicationStatus.Code));
                    }
                }
                else {
                    GridState gEmployees;
                    // On next or previous moves the permissions are written to the saved
                    // GridState, so they still apply when the grid is rebuilt from state.
                    gEmployees = (GridState) GetControlValueContaining("gEmployees");
                    if (gEmployees != null) {
                        gEmployees.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Employees/Add","CDR/Use/Status Codes/Application/View Application/View Employees/Add/Status/" + application.UseApplicationStatus.Code);
                        gEmployees.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Employees/Delete","CDR/Use/Status Codes/Application/View Application/View Employees/Delete/Status/" + application.UseApplicationStatus.Code);
                        gEmployees.CanEdit = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Employees/Update","CDR/Use/Status Codes/Application/View Application/View Employees/Update/Status/" + application.UseApplicationStatus.Code);
                        // The same view check as on initial load, repeated here so the container
                        // is shown or hidden on every kind of load.
                        res += ShowControl(GetDecoratedName("gEmployees") + "_Outer",CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Employees/View Employees","CDR/Use/Status Codes/Application/View Application/View Employees/View/Status/" + application.UseApplicationStatus.Code));
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// This method will set the access on all controls in the related records area.
        /// </summary>
        /// <returns>Result of operation.</returns>
        private Result SetAccessOnRelatedRecordsArea(string NextPrevOrInitialLoad) {
            // Applies add, delete, edit and view rights to the parents, children, projects, work
            // orders and groups grids, always on controls found by FindControl.
            Result res = Result.Success;
            
            string appType = "";
            IUseApplication application = (IUseApplication)CompList.GetByID(m_APPL);
            if(application != null) {
                appType = application.ApplicationType.ApplicationType;
            }
            if(appType != null && application != null) {
                
                // A grid that is not on the page is skipped; the other grids are still processed.
                Grid grParents = (Grid) FindControl(GetDecoratedName("grParents"));
                if (grParents != null) {

                    // Paths for parents sit under "View Related Records/View Parents", with the
                    // action as the last segment of the type path and before "/Status/" in the
                    // status path.
                    grParents.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Parents/Add","CDR/Use/Status Codes/Application/View Application/View Related Records/View Parents/Add/Status/" + application.UseApplicationStatus.Code);
                    grParents.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Parents/Delete","CDR/Use/Status Codes/Application/View Application/View Related Records/View Parents/Delete/Status/" + application.UseApplicationStatus.Code);
                    grParents.CanEdit = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Parents/Update","CDR/Use/Status Codes/Application/View Application/View Related Records/View Parents/Update/Status/" + application.UseApplicationStatus.Code);
                    // Parents visibility is switched on the "_Outer" container and its Result is
                    // added to res.
                    res += ShowControl(GetDecoratedName("grParents") + "_Outer",CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Parents/View Parents","CDR/Use/Status Codes/Application/View Application/View Related Records/View Parents/View/Status/" + application.UseApplicationStatus.Code));
                }

                Grid grChildren = (Grid) FindControl(GetDecoratedName("grChildren"));
                if (grChildren != null) {

                    // Children use the same four checks under "View Children".
                    grChildren.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Children/Add","CDR/Use/Status Codes/Application/View Application/View Related Records/View Children/Add/Status/" + application.UseApplicationStatus.Code);
                    grChildren.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Children/Delete","CDR/Use/Status Codes/Application/View Application/View Related Records/View Children/Delete/Status/" + application.UseApplicationStatus.Code);
                    grChildren.CanEdit = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Children/Update","CDR/Use/Status Codes/Application/View Application/View Related Records/View Children/Update/Status/" + application.UseApplicationStatus.Code);
                    res += ShowControl(GetDecoratedName("grChildren") + "_Outer",CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Children/View Children","CDR/Use/Status Codes/Application/View Application/View Related Records/View Children/View/Status/" + application.UseApplicationStatus.Code));
                }
                
                // Projects use the "View Projects" segment with the same add, delete, update and
                // view pattern.
                Grid grUseProjects = (Grid) FindControl(GetDecoratedName("grUseProjects"));
                if (grUseProjects != null) {
                    grUseProjects.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Projects/Add","CDR/Use/Status Codes/Application/View Application/View Related Records/View Projects/Add/Status/" + application.UseApplicationStatus.Code);
                    grUseProjects.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Projects/Delete","CDR/Use/Status Codes/Application/View Application/View Related Records/View Projects/Delete/Status/" + application.UseApplicationStatus.Code);
                    grUseProjects.CanEdit = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Projects/Update","CDR/Use/Status Codes/Application/View Application/View Related Records/View Projects/Update/Status/" + application.UseApplicationStatus.Code);
                    res += ShowControl(GetDecoratedName("grUseProjects") + "_Outer",CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Projects/View Projects","CDR/Use/Status Codes/Application/View Application/View Related Records/View Projects/View/Status/" + application.UseApplicationStatus.Code));
                }
                
                Grid gridWorkOrders = (Grid) FindControl(GetDecoratedName("gridWorkOrders"));
                if (gridWorkOrders != null) {
                    // Without the "Work Management" license the work orders grid is hidden
                    // whatever rights the user holds; with it, add, delete and view follow the
                    // rights.
                    if (CurrentUser.HasLicense("Work Management")) {
                        gridWorkOrders.CanAdd = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Work Orders/Add","CDR/Use/Status Codes/Application/View Application/View Related Records/View Work Orders/Add/Status/" + application.UseApplicationStatus.Code);
                        gridWorkOrders.CanDelete = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Work Orders/Delete","CDR/Use/Status Codes/Application/View Application/View Related Records/View Work Orders/Delete/Status/" + application.UseApplicationStatus.Code);
                        // Work orders visibility is set on the grid itself instead of through
                        // ShowControl, so it adds nothing to res.
                        gridWorkOrders.Visible = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Work Orders/View Work Orders","CDR/Use/Status Codes/Application/View Application/View Related Records/View Work Orders/View/Status/" + application.UseApplicationStatus.Code);
                    } else {
                        gridWorkOrders.Visible = false;
                    }
                }
                
                // The control id is gApplicationGroups while the variable is named
                // gApplicationGroup; the lookup uses the id.
                Grid gApplicationGroup = (Grid)FindControl(GetDecoratedName("gApplicationGroups"));
                if (gApplicationGroup != null) {
                    // Groups get only a view check; their add, delete and edit settings stay as
                    // the markup declared them.
                    gApplicationGroup.Visible = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + appType + "/Application/View Application/View Related Records/View Groups/View Groups","CDR/Use/Status Codes/Application/View Application/View Related Records/View Groups/View/Status/" + application.UseApplicationStatus.Code);
                }
            }
            // res holds Success combined with the ShowControl results for the parents, children
            // and projects containers.
            return res;
        }
    }
}

/*
 * Browser detail applet that loads one use application and shows it in one of two user controls,
 * depending on the current user's access rights. SetDefaultValues registers the UseApplication
 * component under the id "UseApplication", which ApplViewRights, InitViewEx and OnUseApplViewer
 * look up. InitViewEx resolves the incoming key, either directly or through an applicant record,
 * loads the application and sets PrimaryKey before delegating to the base class. The computed
 * rights are cached in state and cleared again in CleanUpStateSettings.
 */
namespace Welririx.CDR.Use
{
  using System;
  using System.Web;
  using System.Web.Security;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.WebControls.WebParts;
  using System.Web.UI.HtmlControls;


  using Welririx.Core;
  using Welririx.Core.Business;
  using Welririx.UI.Web.Events;
  using Welririx.UI.Web.Controls;
  using Welririx.UI.Web;
  using Welririx.Core.Data;
  using Welririx.CDR.Applet;
  using Welririx.CDR.Applet.Events;
  using Welririx.CDR.Applet.Controls;

  public class UsePermitBrowserInfoApplet : BrowserDetailApplet
  {
    /// <summary>
    /// Integer form of the key passed to InitViewEx. For action "0" it holds an applicant key; for
    /// any other action it holds a use application key.
    /// </summary>
    private int appKey;

    protected bool ApplViewRights
    {
      get
      {
        // The rights check runs once and its result is cached in state. When no UseApplication
        // component is registered, the false answer is not cached, so the check runs again on the
        // next read.
        if ( GetStateValue( "ApplViewRights" ) == null )
        {
          IUseApplication UseApplication = (IUseApplication)CompList.GetByID( "UseApplication" );

          if ( UseApplication != null )
          {
            bool sApplViewRights = CurrentUser.HaveAccRight("CDR/Use/Application Types/" + 
                UseApplication.ApplicationType.ApplicationType +
                "/Application/View Application/View Application",
                "CDR/Use/Status Codes/Application/View Application/View/Status/" +
                UseApplication.UseApplicationStatus.Code);
            SaveStateValue("ApplViewRights", sApplViewRights);
            return sApplViewRights;
          }
          else
          {
            return false;
          }
        }
        else
        {
          return (bool)GetStateValue("ApplViewRights");
        }
      }
    }

    protected override string PageUrl
    {
      get
      {
        // Users without the view rights get the blank control instead of the info control.
        if (ApplViewRights)
        {
          return PagePath + "/UsePermitBrowserInfo.ascx";
        }
        else
        {
          return PagePath + "/UsePermitBrowserInfoBlank.ascx";
        }
      }
    }

    protected override Result SetDefaultValues()
    {
      Result result = base.SetDefaultValues();

      // Data member
      CompList.Add(NewComponent("Welririx.CDR.Use.UseApplication"), "UseApplication");

      return result;
    }

    protected override Result RetrieveStateSettings()
    {
      Result result = base.RetrieveStateSettings();

      return result;
    }

    protected override void SaveStateSettings(bool final)
    {
      base.SaveStateSettings(final);
    }

    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();

      ClearStateValue( "ApplViewRights");
    }

    public Result InitViewEx(Object key, string id, string action)
    {
      Result result = Result.Success;

      if (key != null)
      {
        if (key is string)
        {
          // A string key is parsed as an integer. A key of any type other than string or int stops
          // here with a message box and NoDataFound, before anything is loaded.
          appKey = Int32.Parse((string)key);
        }
        else if (key is int)
        {
          appKey = (int)key;
        }
        else
        {
          OpenMessageBox("Check the key's type.");
          result = Result.NoDataFound;
          return result;
        }

        // check license no.
        IApplicant lic = (IApplicant)NewComponent("Welririx.CDR.Use.Applicant", CurrentUser);
        // Action "0" treats the key as an applicant key and loads that applicant to reach its use
        // application. For any other action no applicant is loaded, and result stays Success.
        if (action == "0")
        {
          lic.ApplicantKey = appKey;
          result = lic.LoadByKey();
        }

        // A result with code 100 skips loading the application and leaves PrimaryKey unchanged.
        if (result.IsSuccess && result.Code != 100L)
        {
          // Load data member
          IUseApplication UseApplication = (IUseApplication)CompList.GetByID("UseApplication");
          result = UseApplication.Clear();

          if (result.IsSuccess)
          {
            if (action == "0")
            {
              UseApplication.UseApplicationKey = lic.UseApplication.UseApplicationKey;
            }
            else
            {
              UseApplication.UseApplicationKey = appKey;
            }
            result = UseApplication.LoadByKey();
          }

          if (result.IsSuccess && result.Code != 100L)
          {
            // When the application has loaded, PrimaryKey receives the incoming key; otherwise it
            // is set to 1.
            PrimaryKey = appKey;
          }
          else
          {
            PrimaryKey = 1;
          }
        }
      }

      // A null key skips all loading and goes straight to the base initialisation.
      if (result.IsSuccess)
      {
        result = base.InitViewEx(key, id);
      }
      
      return result;
    }

    /// <summary>
    /// this method is inherited from base class.
    /// it handle the _validate evnet from browser frame
    /// </summary>
    public override Result OnValidate()
    {
      // Validation from the browser frame returns Success without checking any fields.
      Result result = Result.Success;

      return result;
    }

    public Result OnUseApplViewer()
    {
      Result result = Result.Success;

      IUseApplication UseApplication = (IUseApplication)CompList.GetByID("UseApplication");

      // The viewer child applet opens only when the loaded application key is greater than 1, and
      // that key is passed to it.
      if (UseApplication != null && UseApplication.UseApplicationKey > 1)
      {
        CallChildApplet("Welririx.CDR.Use.UseApplicationViewerApplet", null, UseApplication.UseApplicationKey);
      }

      return result;
    }

  }
}

using System;
using Welririx.Core;

namespace Welririx.CDR
{
    /// <summary>
    /// How a product family's applications are started and shown: the kind of site they are
    /// for, whether assets are offered, the tab a new application starts on. One row per
    /// family, keyed by the family.
    /// </summary>
    public interface ITemplateSetup
    {
        /// <summary>The family (a CDRProductFamily) the setup is of.</summary>
        object PrimaryKey { get; set; }
        CDRProductFamily CDRProductFamily { get; set; }
        ApplicationSiteOption PropertyOption { get; set; }
        bool ShowAsset { get; }
        CDRStartTab StartTab { get; }
        bool IsAutomaticConfirmationOn { get; }
        Result LoadByKey();
    }

    public class TemplateSetup : CDRComponent, ITemplateSetup
    {
        object ITemplateSetup.PrimaryKey
        {
            get { return (CDRProductFamily)PrimaryKey; }
            set { PrimaryKey = Convert.ToInt32(value); }
        }

        public CDRProductFamily CDRProductFamily
        {
            get { return (CDRProductFamily)PrimaryKey; }
            set { PrimaryKey = (int)value; }
        }

        public ApplicationSiteOption PropertyOption
        {
            get { return GetValue<ApplicationSiteOption>("PropertyOption"); }
            set { SetValue("PropertyOption", value); }
        }

        public bool ShowAsset
        {
            get { return GetValue<bool>("ShowAsset"); }
        }

        public CDRStartTab StartTab
        {
            get { return GetValue<CDRStartTab>("StartTab"); }
        }

        public bool IsAutomaticConfirmationOn
        {
            get { return GetValue<bool>("IsAutomaticConfirmationOn"); }
        }
    }
}

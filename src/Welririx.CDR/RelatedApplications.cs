namespace Welririx.CDR
{
    /// <summary>
    /// The settings of a viewer's grid of related records: its title, what it allows, and per
    /// product family of the related applications what the user may do with them.
    /// </summary>
    [System.Serializable]
    public class RelatedApplications
    {
        public string GridTitle { get; set; }
        public bool bGridCanAdd { get; set; }
        public bool bGridCanUpdate { get; set; }
        public bool bGridCanDelete { get; set; }
        public FamilyStruct[] Families { get; set; }
    }

    /// <summary>What the user may do with the related applications of one product family.</summary>
    [System.Serializable]
    public struct FamilyStruct
    {
        public int Family;
        public bool bCanAdd;
        public bool bCanDelete;
        public bool bCanEdit;
    }
}

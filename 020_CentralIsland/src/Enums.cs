namespace CentralIsland
{
    /// <summary>Form of the widening ahead of the island.</summary>
    public enum AufweitungsTyp { BogenBogen, BogenGeradeBogen }

    /// <summary>Form of the island's ends.</summary>
    public enum InselendeForm { Bogen, BogenGeradeBogen }
}

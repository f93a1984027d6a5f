namespace BusBay.Model.Common
{
    /// <summary>Side of the main alignment the bay lies on.</summary>
    public enum Side { Left, Right }

    /// <summary>Travel direction of the bay relative to the main alignment.</summary>
    public enum Direction { In, OppositeDirection }

    public enum YesNO { Yes, No }
}

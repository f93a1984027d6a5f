namespace ViewPortLabeling.Model
{
    public enum YesNo { Yes, No }

    /// <summary>Which side of a viewport edge a scale tick is drawn on; None draws none.</summary>
    public enum ScaleLocation { Outside, Inside, None }

    /// <summary>Square draws a cross at each grid point, Circle a circle.</summary>
    public enum GridType { Square, Circle }

    /// <summary>The grid symbols by the name Labeling uses for them.</summary>
    public static class GridSymbol
    {
        public const GridType Square = GridType.Square;
    }
}

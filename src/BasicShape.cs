/*
 * The preset shapes of LineData.use.shapePoints; the value is the index of its point list.
 */
public enum BasicShape { Cube }

/*
 * Bundles a list of integer min/max arrays with a list of ranges; the constructor keeps the
 * caller's lists rather than copies of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataRangeGrouping {
    public int data;
    public List<int[]> MinMax;
    public List<int> Range;
    public DataRangeGrouping(List<int[]> minMax, List<int> range) {
        MinMax = minMax;
        Range = range;
    }
}

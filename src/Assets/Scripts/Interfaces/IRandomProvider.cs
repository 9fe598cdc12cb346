/*
 * Declares the random-choice service over arrays, lists and grid areas. It covers single picks,
 * sequences built from a source, weighted picks and sets of positions inside a GridArea. All pick
 * methods are generic, so they work for any element type.
 */
using System.Collections.Generic;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Interfaces
{
    public interface IRandomProvider
    {
        T GetRandomInArray<T>(T[] arraySource);
        T GetRandomInArray<T>(List<T> listSource);
        T[] GetRandomSequenceByArray<T>(T[] arraySource);
        T[] GetRandomExclusiveSequenceByArray<T>(T[] arraySource);
        List<T> GetRandomExclusiveSequenceByArray<T>(List<T> listSource);
        T[] GetRandomExclusiveSequenceByArray<T>(int amount, T[] arraySource);
        T[] GetRandomExclusiveSequenceByArray<T>(int amount, List<T> listSource);        
        /// <summary>
        /// Weights come either as an int array next to arraySource or as KeyValuePair&lt;T,int&gt;
        /// entries. Overloads with an amount return an array instead of one item.
        /// </summary>
        T GetRandomFromArrayWithProbability<T>(T[] arraySource, int[] probabilities);

        T[] GetRandomFromArrayWithProbability<T>(T[] arraySource, int[] probabilities, int amount);        
        T GetRandomFromArrayWithProbability<T>(T[] arraySource, KeyValuePair<T,int>[] keyValuePairs, out KeyValuePair<T,int>[] keyValuePairsComplete);
        T GetRandomFromArrayWithProbability<T>(T[] arraySource, KeyValuePair<T,int>[] keyValuePairs);
        T[] GetRandomFromArrayWithProbability<T>(T[] arraySource, KeyValuePair<T,int>[] keyValuePairs, int amount);
        T[] GetRandomFromArrayWithProbability<T>(T[] arraySource, KeyValuePair<T,int>[] keyValuePairs, out KeyValuePair<T,int>[] keyValuePairsComplete, int amount);
        int GetRandomIntegerInRange(int startValue, int endValue);

        /// <summary>
        /// Positions are bounded by the GridArea fields StartPositionX/Y and RangeX/Y. The two
        /// overloads share parameters and differ only in return type.
        /// </summary>
        Point[] GetExclusiveRandomPositionsWithinArea(int amountOfPositions, GridArea gridArea);
        List<Point> GetExclusiveRandomPositionsListWithinArea(int amountOfPositions, GridArea gridArea);

    }
}

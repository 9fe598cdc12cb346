/*
 * Gives the board's random picks, all drawn from UnityEngine.Random.Range on whole numbers.
 * Sequences are either independent picks or a shuffle of a copy cut to the amount asked for. Pair
 * overloads keep the pairs whose key is in the source and pass their keys and weights to the
 * array-and-weights pick, and amount overloads repeat a single pick. Grid positions are every cell
 * of an area, shuffled and cut, so none comes twice.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Game.IRandomServiceImplementations
{
    /// <summary>
    /// Random choices of the board on UnityEngine.Random, so one seed repeats a game. Ranges leave
    /// their end value out; weights are whole numbers, and an element of weight 0 is never chosen
    /// unless all weights are 0, when every element is as likely.
    /// </summary>
    public class RandomProvider : IRandomProvider
    {
        #region Single elements

        public T GetRandomInArray<T>(T[] arraySource)
        {
            // The source must hold at least one element: Range(0, 0) gives 0, which is no index of
            // an empty array.
            return arraySource[Random.Range(0, arraySource.Length)];
        }

        public T GetRandomInArray<T>(List<T> listSource)
        {
            return listSource[Random.Range(0, listSource.Count)];
        }

        /// <summary>
        /// For example (1, 4) gives 1, 2 or 3.
        /// </summary>
        public int GetRandomIntegerInRange(int startValue, int endValue)
        {
            return Random.Range(startValue, endValue);
        }

        #endregion

        #region Sequences

        /// <summary>
        /// As many random elements as the source holds; an element may come more than once.
        /// </summary>
        public T[] GetRandomSequenceByArray<T>(T[] arraySource)
        {
            var result = new T[arraySource.Length];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetRandomInArray(arraySource);
            }
            return result;
        }

        /// <summary>
        /// The source in a random order.
        /// </summary>
        public T[] GetRandomExclusiveSequenceByArray<T>(T[] arraySource)
        {
            // A copy is shuffled, leaving the caller's array in its order; the loop is the
            // Fisher–Yates shuffle.
            var result = (T[])arraySource.Clone();
            for (int i = result.Length - 1; i > 0; i--)
            {
                // j runs from 0 to i inclusive; letting an element swap with itself is what makes
                // every order equally likely.
                int j = Random.Range(0, i + 1);
                T swap = result[i];
                result[i] = result[j];
                result[j] = swap;
            }
            return result;
        }

        public List<T> GetRandomExclusiveSequenceByArray<T>(List<T> listSource)
        {
            return GetRandomExclusiveSequenceByArray(listSource.ToArray()).ToList();
        }

        public T[] GetRandomExclusiveSequenceByArray<T>(int amount, T[] arraySource)
        {
            // Take stops at the end of the shuffle, so an amount above the source's length gives
            // the whole source, shorter than asked.
            return GetRandomExclusiveSequenceByArray(arraySource).Take(amount).ToArray();
        }

        public T[] GetRandomExclusiveSequenceByArray<T>(int amount, List<T> listSource)
        {
            return GetRandomExclusiveSequenceByArray(amount, listSource.ToArray());
        }

        #endregion

        #region Weighted choices

        public T GetRandomFromArrayWithProbability<T>(T[] arraySource, int[] probabilities)
        {
            int total = probabilities.Sum();
            if (total <= 0)
            {
                return GetRandomInArray(arraySource);
            }
            // chance is in 0..total-1 and each weight is taken off in turn; with weights {2, 0,
            // 3}, chance 0 or 1 picks the first element, 2 to 4 the third, and the second never,
            // as taking 0 off cannot bring chance below zero. The weights array must be at least
            // as long as the source.
            int chance = Random.Range(0, total);
            for (int i = 0; i < arraySource.Length; i++)
            {
                chance -= probabilities[i];
                if (chance < 0)
                {
                    return arraySource[i];
                }
            }
            // Reached when the source's weights add up to no more than chance, as when
            // probabilities holds more weights than the source has elements.
            return arraySource[arraySource.Length - 1];
        }

        public T[] GetRandomFromArrayWithProbability<T>(T[] arraySource, int[] probabilities, int amount)
        {
            var result = new T[amount];
            for (int i = 0; i < amount; i++)
            {
                result[i] = GetRandomFromArrayWithProbability(arraySource, probabilities);
            }
            return result;
        }

        /// <summary>
        /// The choice is made among the pairs whose element is in the source, each with its
        /// weight; those pairs are given back as keyValuePairsComplete.
        /// </summary>
        public T GetRandomFromArrayWithProbability<T>(T[] arraySource, KeyValuePair<T, int>[] keyValuePairs, out KeyValuePair<T, int>[] keyValuePairsComplete)
        {
            // The kept pairs follow keyValuePairs' order, a source element with no pair cannot be
            // picked, and a key listed twice is kept twice, its weights adding up.
            keyValuePairsComplete = keyValuePairs.Where(pair => arraySource.Contains(pair.Key)).ToArray();
            return GetRandomFromArrayWithProbability(
                keyValuePairsComplete.Select(pair => pair.Key).ToArray(),
                keyValuePairsComplete.Select(pair => pair.Value).ToArray());
        }

        public T GetRandomFromArrayWithProbability<T>(T[] arraySource, KeyValuePair<T, int>[] keyValuePairs)
        {
            KeyValuePair<T, int>[] keyValuePairsComplete;
            return GetRandomFromArrayWithProbability(arraySource, keyValuePairs, out keyValuePairsComplete);
        }

        public T[] GetRandomFromArrayWithProbability<T>(T[] arraySource, KeyValuePair<T, int>[] keyValuePairs, int amount)
        {
            KeyValuePair<T, int>[] keyValuePairsComplete;
            return GetRandomFromArrayWithProbability(arraySource, keyValuePairs, out keyValuePairsComplete, amount);
        }

        public T[] GetRandomFromArrayWithProbability<T>(T[] arraySource, KeyValuePair<T, int>[] keyValuePairs, out KeyValuePair<T, int>[] keyValuePairsComplete, int amount)
        {
            var result = new T[amount];
            // Set first so the out value is assigned even when amount is 0.
            keyValuePairsComplete = new KeyValuePair<T, int>[0];
            for (int i = 0; i < amount; i++)
            {
                result[i] = GetRandomFromArrayWithProbability(arraySource, keyValuePairs, out keyValuePairsComplete);
            }
            return result;
        }

        #endregion

        #region Positions

        public Point[] GetExclusiveRandomPositionsWithinArea(int amountOfPositions, GridArea gridArea)
        {
            var positions = new List<Point>();
            // For example a start of (2, 1) and ranges of 3 and 2 list the six cells x 2 to 4, y 1
            // to 2.
            for (int x = gridArea.StartPositionX; x < gridArea.StartPositionX + gridArea.RangeX; x++)
            {
                for (int y = gridArea.StartPositionY; y < gridArea.StartPositionY + gridArea.RangeY; y++)
                {
                    positions.Add(new Point(x, y));
                }
            }
            return GetRandomExclusiveSequenceByArray(amountOfPositions, positions);
        }

        public List<Point> GetExclusiveRandomPositionsListWithinArea(int amountOfPositions, GridArea gridArea)
        {
            return GetExclusiveRandomPositionsWithinArea(amountOfPositions, gridArea).ToList();
        }

        #endregion
    }
}

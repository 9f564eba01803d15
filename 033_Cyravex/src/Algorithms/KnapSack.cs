/*
 * Solves the 0/1 knapsack by dynamic programming over generic numeric weights and benefits, using
 * NumericHelper for the arithmetic. matrixB[i, w] holds the best benefit from the first i items
 * within weight w, and matrixI[i, w] records whether item i is taken there. A backward pass then
 * collects the taken items and sums their benefit into totalValue. Weights index the tables by
 * unboxing to int, so TW has to be int at run time.
 */
namespace Cyravex.Algorithms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class KnapSack
    {
        public static IEnumerable<TU> FindItemsToPack<TU, TW, TB> (IEnumerable<TU> items, Func<TU, TW> weightPredictate,
            Func<TU, TB> benefitPredicate, TW capacity, out TB totalValue) where TW : struct where TB : struct
        {
            var one = default(TW);
            NumericHelper.Increment(ref one);

            var list = items.ToList();
            // Row 0 and column 0 stay at default, the zero benefit of having no items or no
            // capacity.
            var matrixB = new TB[list.Count + 1, (int)(object)NumericHelper.Add(capacity, one)];
            var matrixI = new bool[list.Count + 1, (int)(object)NumericHelper.Add(capacity, one)];

            for (var i = 1; i <= list.Count; i++)
            {
                var item = list[i - 1];

                for (var w = one; NumericHelper.LessThanOrEqual(w, capacity); NumericHelper.Increment(ref w))
                {
                    if (!NumericHelper.GreaterThanOrEqual(w, weightPredictate(item)))
                    {
                        matrixB[i, (int)(object)w] = matrixB[i - 1, (int)(object)w];
                        continue;
                    }

                    var weight = NumericHelper.Subtract(w, weightPredictate(item));

                    var value = default(TB);

                    if (NumericHelper.GreaterThan(weight, default(TW)))
                    {
                        value = matrixB[i - 1, (int)(object)weight];
                    }

                    var temp = NumericHelper.Add(benefitPredicate(item), value);

                    // The comparison is strictly greater, so on a tie the item is left out.
                    if (NumericHelper.GreaterThan(temp, matrixB[i - 1, (int)(object)w]))
                    {
                        matrixI[i, (int)(object)w] = true;
                        matrixB[i, (int)(object)w] = temp;
                    }
                    else
                    {
                        matrixI[i, (int)(object)w] = false;
                        matrixB[i, (int)(object)w] = matrixB[i - 1, (int)(object)w];
                    }
                }
            }

            var selectedItems = new List<TU>();
            var capacityRest = capacity;
            totalValue = default(TB);

            // Example: items (weight 2, benefit 3) and (3, 4) with capacity 5. matrixI[2,5] is
            // set, leaving 2; matrixI[1,2] is set, leaving 0. Both items are returned, last item
            // first, with totalValue 7.
            for (var i = list.Count; i > 0; i--)
            {
                if (matrixI[i, (int)(object)capacityRest])
                {
                    selectedItems.Add(list[i - 1]);
                    capacityRest = NumericHelper.Subtract(capacityRest, weightPredictate(list[i - 1]));
                    totalValue = NumericHelper.Add<TB>(totalValue, benefitPredicate(list[i - 1]));
                }
            }

            return selectedItems;
        }
    }
}

/*
 * Cuts a sequence into consecutive groups of a fixed size, with the last group holding the
 * remainder.
 */
using System.Collections.Generic;
using System.Linq;

namespace Landalin.Calberix.GreenUp.Helpers
{
    public static class IEnumerableHelper
    {
        public static IEnumerable<IEnumerable<T>> SplitIntoGroup<T>(this IEnumerable<T> originalListe, int numberOfItemsPerGroup)
        {
            var result = new List<IEnumerable<T>>();
            var countItemInList = originalListe.Count();

            result.Add(originalListe.ToList().GetRange(0, numberOfItemsPerGroup > countItemInList ? countItemInList : numberOfItemsPerGroup));

            // With 7 items and groups of 3, the first group takes the first three items, i=1 takes
            // the next three and i=2 takes the last one, giving sizes 3, 3, 1; an empty source
            // yields one empty group, and a group size of zero throws DivideByZeroException.
            for (var i = 1; i < countItemInList / numberOfItemsPerGroup + 1; i++)
            {
                var index = i * numberOfItemsPerGroup;
                var numberOfItem = countItemInList - index;
                if (numberOfItem <= 0)
                    break;
                result.Add(originalListe.ToList().GetRange(index, numberOfItem < numberOfItemsPerGroup ? numberOfItem : numberOfItemsPerGroup));
            }

            return result;
        }
    }
}

/*
 * A group of elements that share one key, which is read through Key.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UniLinq
{
    public interface IGrouping<TKey, TElement> : IEnumerable, IEnumerable<TElement>
    {
        TKey Key { get; }
    }
}

/*
 * Extension that turns any sequence into a Caliburn.Micro BindableCollection holding its items,
 * for binding to views.
 */
using System.Collections.Generic;
using Caliburn.Micro;

namespace QuaroDor
{
    public static class BindableCollectionExtension
    {
        public static BindableCollection<T> ToBindableCollection<T>(this IEnumerable<T> source)
        {
            return new BindableCollection<T>(source);
        }
    }
}

// Stand-ins of two plug-ins the scripts name: the SerializableDictionary asset, here a plain Dictionary
// (nothing is serialized), and DOTween's DG.Tweening, which the scripts import and never use.
using System.Collections.Generic;

public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }

namespace DG.Tweening
{
    internal class Unused { }
}

/*
 * Names the language kinds, each pinned to a fixed integer value.
 */
using Localize;
using UnityEngine;
using UnityEngine.UI;

namespace Localize
{
    /// <summary>
    /// 言語種別の列挙型
    /// </summary>
    public enum LocaleMode {
        Jp = 0, Zh = 1, Cn = 2
    }
}

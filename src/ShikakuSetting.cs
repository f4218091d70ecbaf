/*
 * Describes one qualification as its name, the passive effect it grants and one parameter row per
 * level.
 */
using System.Collections.Generic;


/// <summary>
/// 資格の設定
/// </summary>
[System.Serializable]
public class ShikakuSetting
{
    public string Name = string.Empty;
    // 効果（PassiveSkillDataの項目名。無ければパッシブスキル無し）
    public string Kouka = string.Empty;
    // レベルごとのパラメータ（[レベル - 1]）
    public List<ShikakuParamData> ParamData = new List<ShikakuParamData>();
}

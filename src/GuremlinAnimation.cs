/// <summary>
/// 職業なめこ（Nameko/nameko_jobNN_anim）のアニメ番号. SsaeExt.SetSsaeAnime takes the number as int.
/// </summary>
public static class GuremlinAnimation
{
	public const int Damage = 2;
}

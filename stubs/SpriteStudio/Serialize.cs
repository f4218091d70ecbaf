// Stand-in for the SpriteStudio player's library (not available): the serialized animation data
// that the animation data asset holds (plain data only).
namespace Library_SpriteStudio.Serialize
{
	[System.Serializable]
	public class AnimationData
	{
		public AnimationPartsData[] ListAnimationParts = new AnimationPartsData[0];

		public AnimationPartsData DataGetAnimationParts(int IDParts)
		{
			return ListAnimationParts[IDParts];
		}
	}

	[System.Serializable]
	public class AnimationPartsData
	{
		public UserDataList UserData = new UserDataList();
	}

	[System.Serializable]
	public class UserDataList
	{
		public UserDataValue[] ListValue = new UserDataValue[0];
	}

	[System.Serializable]
	public class UserDataValue
	{
		public string Text = "";
	}
}

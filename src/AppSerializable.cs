/*
 * Contract for objects that reset, load and save their state through a ByteStorage.
 */
using UnitySerial;


public interface AppSerializable
{
	void InitData();
	void LoadData(ByteStorage source, bool isParamSet);
	void SaveData(ByteStorage dst);
}

/*
 * Lazily creates one shared instance on the first read of Instance, creating and initializing its
 * UserProfile before any caller receives it.
 */
using UserInfo;
using UnityEngine;


public class SKDummyFramework
{
	static SKDummyFramework instance;
	public UserProfile currentUserProfile;
	
	public SKDummyFramework()
	{
	}
	
	public static SKDummyFramework Instance
	{
		get{
			if(instance == null) {
				// 唯一のインスタンスが設定されていない場合にのみ生成する
				instance = new SKDummyFramework();
				
				instance.Init();
			}
			
			return instance;
		}
	}
	
	private void Init()
	{
		currentUserProfile = new UserProfile();
		currentUserProfile.Init();
	}
}

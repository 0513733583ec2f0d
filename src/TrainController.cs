/// <summary>
/// Holds one train's characters in list order and keeps a link to the owning TrainObject.
/// AddCharacter saves that link before the base add and restores it afterward, and ReleaseModel
/// releases the model of each CharacterObject in the list.
/// </summary>
public class TrainController : GameObjectController
{
	private TrainObject _parentTrainObject;
	
	public TrainController()
		: base()
	{
	}
	
	public override void AddCharacter(CharacterObject obj)
	{
		TrainObject tmpParent = _parentTrainObject;
		
		base.AddCharacter(obj);
		
		SetParentTrainObject(tmpParent);
	}
	
	public TrainObject GetParentTrainObject()
	{
		return _parentTrainObject;
	}
	
	public void SetParentTrainObject(TrainObject obj)
	{
		_parentTrainObject = obj;
	}
	
	public void ReleaseModel()
	{
		foreach (GameObjectBase element in _objectList)
		{
			CharacterObject chara = element as CharacterObject;
			if (chara != null)
			{
				chara.ReleaseModel();
			}
		}
	}
	
}

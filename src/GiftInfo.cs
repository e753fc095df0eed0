/// <summary>
/// GiftInfo is data class for information of gift
/// </summary>
using LitJson;


public class GiftInfo
{
	public AssetType assetType;
	public ItemID itemID;
	public int no;
	public int amount;

	/// <summary>
	/// Kept as raw text; this class never parses or checks it.
	/// </summary>
	public string date;
}

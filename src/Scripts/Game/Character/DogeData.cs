/*
 * Describes one playable character asset: its sprites, group, unlock type and sunglasses
 * placement. It also holds a random given name, which is stored in PlayerPrefs so repeated calls
 * return the same one.
 */
using UnityEngine;

public class DogeData : ScriptableObject
{
    /// <summary>
    /// DogeDataManager filters unlocks and counts by this value; its dog and cat unlock calls ask
    /// for None.
    /// </summary>
    public enum UnlockType { None, AreaComplete, Rate };
    public enum CharaGroup { Other, Dog, Cat };

    [Header("General")]
	public Sprite sprite;
    public GameObject animatedSprite;
    public Sprite icon;
    /// <summary>
    /// DogeDataManager uses this to limit random picks and unlocks to one group.
    /// </summary>
    public CharaGroup charaGroup;
    public UnlockType unlockType;

    [Space(10)]
    [Header("Customization Data")]
    public Sprite sunglassesImage;
    public Vector3 sunglassesPoint;



    public string GetName(){
		// The array is rebuilt on every call, but a name is drawn from it only when none is stored
		// yet.
		string[] names = {
			"Abraham",
			"Akira",
			"Alma",
			"Arwyn",
			"Aiden",
			"Bless",
			"Bob",
			"Bea",
			"Bart",
			"Benedict",
			"Carl",
			"Charles",
			"Cheetos",
			"Chelsea",
			"Christine",
			"Dalen",
			"Dominique",
			"Dorito",
			"Denver",
			"Delilah",
			"Eugene",
			"Elmer",
			"Emile",
			"Elmo",
			"Esther",
			"Farris",
			"Fenrir",
			"Futaba",
			"Ferdinand",
			"Fisher",
			"Gia",
			"Gordon",
			"Goro",
			"George",
			"Galvin",
			"Haru",
			"Harvey",
			"Heather",
			"Hansel",
			"Howitzer",
			"Iya",
			"Ivan",
			"Itzel",
			"Iris",
			"Ink",
			"Jovelle",
			"Jeremy",
			"Jerick",
			"JM",
			"Jorell",
			"King",
			"Kristoffer",
			"Kurt",
			"Kyle",
			"Kris",
			"Lawrence",
			"Leslie",
			"Lyla",
			"Lorrie",
			"Lancer",
			"Makoto",
			"Michael",
			"Maribeth",
			"Morgana",
			"Marty",
			"Neil",
			"Nick",
			"Nicole",
			"Noel",
			"Nicholas",
			"Osias",
			"Orlean",
			"Olimar",
			"Oliver",
			"Otharon",
			"Paul",
			"Peter",
			"Philip",
			"Princess",
			"Prince",
			"Quetzacoatl",
			"Queen",
			"Quote",
			"Quake",
			"Quack Quack",
			"Reynald",
			"Roy",
			"Robert",
			"Rome",
			"Ryuji",
			"Sarah",
			"Silver",
			"Sophie",
			"Stanford",
			"Sally",
			"Teresa",
			"Tom",
			"Timothy",
			"Thea",
			"Target",
			"Usher",
			"Ursula",
			"Ulmer",
			"Urian",
			"Ulfred",
			"Virginia",
			"Valentine",
			"Vampyr",
			"Venice",
			"Valeen",
			"Walter",
			"Wallace",
			"Wilfred",
			"Wilson",
			"Wonder",
			"Xander",
			"Xavier",
			"Xord",
			"Xeno",
			"Xylon",
			"Yusuke",
			"Yoinker",
			"Yuri",
			"York",
			"Yuma",
			"Zebra",
			"Zedrick",
			"Zackary",
			"Zach",
			"Zev"
		};

		// The key is built from the asset's name, so each asset gets a name on its first call and
		// keeps it after that.
		if (!PlayerPrefs.HasKey (name + "_GivenName")) {
			PlayerPrefs.SetString (name + "_GivenName", names [Random.Range (0, names.Length)]);
		}

		// The "The Best" default applies only to a missing key, which the lines above rule out.
		return PlayerPrefs.GetString (name + "_GivenName", "The Best");

	}
}

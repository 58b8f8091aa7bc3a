public class AdNetworkID_Android {
	// The game's own Heyzap publisher id is not in the first commit.
	public const string HEYZAP_PUBLISHER_ID = "";
}

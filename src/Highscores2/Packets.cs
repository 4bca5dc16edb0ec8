using Microsoft.Xna.Framework.Net;

namespace Highscores2
{
	/// <summary>
	/// Identifies the type/set of the highscore list being querried/updated
	/// </summary>
	public enum SessionType
	{
		None            = 0x00,
		HighscoresOnly  = 0x01,
		GameOnly        = 0x02,
		/// <summary>
		/// Bit flags: HighscoresAndGame is 0x03 and matches both single flags.
		/// </summary>
		HighscoresAndGame = HighscoresOnly | GameOnly, // To return both game and highscores NetSessionEnumerator
	}

	/// <summary>
	/// Raised once a session is set up.
	/// </summary>
	public delegate void SessionEstablishedHandler(object sender, SessionEstablishedEventArgs e);

	// What functions may handle packets
	public delegate void PacketFunc(LocalNetworkGamer player, PacketReader reader, NetworkGamer sender, byte type);
}

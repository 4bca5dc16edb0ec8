/*
 * Declares the handler signature for events that carry HighscoreEventArgs.
 */
namespace Highscores2
{
	public delegate void HighscoreEventHandler(object sender, HighscoreEventArgs e);
}

/*
 * Declares the handler signature for events that carry GamerEventArgs.
 */
using Microsoft.Xna.Framework.Net;

namespace Highscores2
{
	public delegate void GamerEventHandler(object sender, GamerEventArgs e);
}

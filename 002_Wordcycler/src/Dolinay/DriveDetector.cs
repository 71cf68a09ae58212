/*
 * Declares the callback signature for drive events, carrying DriveDetectorEventArgs.
 */
namespace Dolinay
{
	public delegate void DriveDetectorEventHandler(object sender, DriveDetectorEventArgs e);
}

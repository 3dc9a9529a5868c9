namespace daldavel.GarraDor
{
	using daldavel.xmlroute.client;
	using System.Windows.Forms;

	/// <summary>
	/// Declares no members.
	/// </summary>
	class MainClass
	{
	}

}

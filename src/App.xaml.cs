using System.Windows;

namespace byond2exe
{	
	public partial class App : Application
	{
	}
}

using System.Windows;

namespace CodeProjectArticlesChangeMonitor
{
	/// <summary>
	/// Interaction logic for App.xaml
	/// </summary>
	public partial class App : Application
	{
	}
}

// Stand-in for the Tacticsoft table-view library: one empty type so `using Tacticsoft;` compiles.
namespace Tacticsoft
{
	public class TableView { }
}

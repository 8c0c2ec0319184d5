// Stand-in for Unity's old Boo runtime list (Boo.Lang.List<T>): a generic list.
namespace Boo.Lang
{
	public class List<T> : System.Collections.Generic.List<T> { }
}

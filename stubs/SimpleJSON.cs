// Stand-in for SimpleJSON: the scripts only name its namespace, which needs a type to exist in an assembly.
namespace SimpleJSON {
	static class JSON {
	}
}

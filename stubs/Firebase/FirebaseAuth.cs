// Stand-in for Firebase Authentication (Firebase.Auth): a sign-in service that accepts any custom token.
using System.Threading.Tasks;

namespace Firebase.Auth
{
	public sealed class FirebaseAuth
	{
		static readonly FirebaseAuth s_default = new FirebaseAuth();
		public static FirebaseAuth DefaultInstance { get { return s_default; } }

		public Task SignInWithCustomTokenAsync(string token) { return Task.CompletedTask; }
	}
}

// Replaces the Firebase Unity SDK (Firebase, Firebase.Unity.Editor, Firebase.Database) and its
// Realtime Database server, which can't be had here: the database is one JSON tree kept in
// firebase-database.json in the working directory. Nothing goes to the network.
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase {
	public class AppOptions {
		public string DatabaseUrl { get; set; }
	}

	public class FirebaseApp {
		public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

		public AppOptions Options { get; } = new AppOptions();
	}
}

namespace Firebase.Unity.Editor {
	public static class FirebaseEditorExtensions {
		/// <summary>
		/// Does nothing: the local file serves every URL.
		/// </summary>
		public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) {
		}
	}
}

namespace Firebase.Database {
	public class FirebaseDatabase {
		public const string FILE = "firebase-database.json";

		internal readonly JsonObject root = File.Exists(FILE) ? JsonNode.Parse(File.ReadAllText(FILE)).AsObject() : new JsonObject();

		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

		public DatabaseReference RootReference => new DatabaseReference(this, new string[0]);

		internal void Save() => File.WriteAllText(FILE, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
	}

	public class DatabaseReference {
		readonly FirebaseDatabase _database;
		readonly string[] _path;

		internal DatabaseReference(FirebaseDatabase database, string[] path) {
			_database = database;
			_path = path;
		}

		public DatabaseReference Child(string pathString) => new DatabaseReference(_database, _path.Append(pathString).ToArray());

		/// <summary>
		/// Puts the parsed JSON at this path, replacing what stood there, and saves the file.
		/// </summary>
		public Task SetRawJsonValueAsync(string jsonValue) {
			JsonObject parent = _database.root;
			for (int i = 0; i < _path.Length - 1; i++) {
				if (!(parent[_path[i]] is JsonObject child)) {
					parent[_path[i]] = child = new JsonObject();
				}
				parent = child;
			}
			parent[_path[_path.Length - 1]] = JsonNode.Parse(jsonValue);
			_database.Save();
			return Task.CompletedTask;
		}
	}
}

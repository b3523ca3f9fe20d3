/*
 * Writes player records to the Firebase Realtime Database. The Instance getter lazily builds a
 * persistent GameObject carrying this component and runs Initialize once, which caches the root
 * reference. SendUserInfomation then relies on that reference to store each record under the users
 * node.
 */
using UnityEngine;
using Firebase;
using Firebase.Unity.Editor;
using Firebase.Database;
using Firebase.Unity;

public class FireBaseDatabaseManager : MonoBehaviour {

	#region singleton

	private static FireBaseDatabaseManager _instance = null;

	public static FireBaseDatabaseManager Instance {

		get {
			if (_instance == null) {
				GameObject gameObject = new GameObject();
				gameObject.name = typeof(FireBaseDatabaseManager).ToString();
				_instance = gameObject.AddComponent<FireBaseDatabaseManager>();
				_instance.Initialize();

				DontDestroyOnLoad(gameObject);
			}
			return _instance;
		}
	}

	#endregion singleton
	private FirebaseDatabase mDatabase;
	private DatabaseReference mRef;
	/// <summary>
	/// Sets the editor database URL before FirebaseDatabase.DefaultInstance is first read. If the
	/// app options carry their own DatabaseUrl, it is applied afterwards and replaces the earlier
	/// value.
	/// </summary>
	private void Initialize(){
		
		// Set this before calling into the realtime database.
		FirebaseApp app = FirebaseApp.DefaultInstance;
		app.SetEditorDatabaseUrl("https://game-database.example/");
		// Get the root reference location of the database.
		mDatabase = FirebaseDatabase.DefaultInstance;
		mRef = mDatabase.RootReference;
		if (app.Options.DatabaseUrl != null)
			app.SetEditorDatabaseUrl(app.Options.DatabaseUrl);
	}

	/// <summary>
	/// Serializes the fields JsonUtility handles and writes them to users/&lt;info.name&gt;. The
	/// write replaces any data already at that path, so two records with the same name overwrite
	/// each other. The returned task is not awaited.
	/// </summary>
	public void SendUserInfomation(UserInformation info){
		string json = JsonUtility.ToJson (info);

		mRef.Child("users").Child(info.name).SetRawJsonValueAsync(json);
	}
}

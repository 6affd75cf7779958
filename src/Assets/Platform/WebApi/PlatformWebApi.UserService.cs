namespace Assets.Platform.WebApi {
	using Platform.WebApi.DTO;
	using Platform.WebApi.Core;
	using System;
	using System.Linq.Expressions;
	using UnityEngine;

	/// <summary>
	/// Base for the user endpoints. TSet is the shape of the settings object, and it is used to
	/// turn a property selector into a settings key.
	/// </summary>
	public abstract class UserService<TSet, TSvc>: SafeServerWebApi<TSvc>
	where TSet : new()
	where TSvc : MonoBehaviour
	{

		protected UserService() {
		}

		/// <summary>
		/// Retrieve current user profile
		/// </summary>
		public void GetProfile(Action<UserProfile<TSet>> callback) {
			SafeRequestAuth("users/getprofile", callback);
		}

		/// <summary>
		/// Set user setting
		/// </summary>
		public void SetSettings(string key, object value) {
			RequestAuth<KeyValueData<string, object>>("users/setsettings", new KeyValueData<string, object>(key, value));
		}

		/// <summary>
		/// Use coin or bonus
		/// </summary>
		public void UseItem(CountableItem item, Action<object> callback) {
			RequestAuth("users/useItem", item, callback);
		}

		/// <summary>
		/// Set user setting
		/// </summary>
		public void SetSettings<TProperty>(Expression<Func<TSet, TProperty>> propertyExpression, TProperty property) {
			// The key is the property's name, so renaming a TSet property changes the key sent to
			// the server.
			SetSettings(propertyExpression.GetPropertyName(), property);
		}

	}

}

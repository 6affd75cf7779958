namespace Assets.Platform.Facebook.Scripts
{
    /// <summary>
    /// Read permissions, sent to Facebook by their names.
    /// </summary>
    public enum FaceBookPermission
    {
        public_profile,
        email,
        user_friends
    }
}

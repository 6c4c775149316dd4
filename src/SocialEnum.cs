/// <summary>
/// The social services as SocialManager numbers them; int constants, since they are compared with
/// the int that SocialManager.GetCurrentSocial returns.
/// </summary>
public static class SocialEnum
{
	public const int GameCenter = SocialManager.SOCIAL_GAME_CENTER;
	public const int GooglePlayServices = SocialManager.SOCIAL_GOOGLE_PLAY;
}

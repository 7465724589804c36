public enum SocialMask : byte
{
	NONE = 0,
	FACEBOOK = 1,
	TWITTER = 2,
	VK = 4
}

namespace Data
{
	// The kind of a playback item, as PlaybackData.kind holds it.
	public static class PlaybackDataKind
	{
		public const int Tag = 1;
		public const int MC = 2;
		public const int Portal = 3;
		public const int VoiceQuestion = 4;
		public const int Treasure = 5;
		public const int Teleport = 6;
	}
}

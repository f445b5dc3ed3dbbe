static partial class Scenes { public static void Jumper() {} public static void Runner() {} public static void Smith() {} }

namespace TelteRel.Volumes
{
    internal static class AppConstants
    {
        public const string NegativeArgumentValueMessage = "The value must not be negative.";

        public const string LeftAfterRigthMessage = "Right must not be lower than left.";

        public const string TopAfterBottomMessage = "Bottom must not be lower than top.";

        public const string FrontAfterBackMessage = "Back must not be lower than front.";

        public const string UnexpectedArgumentArrayCountMessage = "Unexpected number of items in the argument array.";

        public const string UnexpectedArrayLengthsMessage = "The arrays must have the same length.";
    }
}

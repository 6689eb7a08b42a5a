/*
 * What an AdProvider reports when it has finished starting: the outcome and an optional message.
 * Successful and SuccessfulWithErrors both count as started.
 */
namespace Phoenix.Ads.AdProviders
{
	public enum InitializationResultType
	{
		Successful,
		SuccessfulWithErrors,
		Failed
	}

	public class InitializationResult
	{
		public static readonly InitializationResult Successful = new InitializationResult(InitializationResultType.Successful);

		private readonly InitializationResultType type;

		public string Message { get; private set; }

		public bool HasMessage
		{
			get { return !string.IsNullOrEmpty(Message); }
		}

		public bool WasSuccessful
		{
			get { return type == InitializationResultType.Successful || type == InitializationResultType.SuccessfulWithErrors; }
		}

		public InitializationResult(InitializationResultType type) : this(type, null)
		{
		}

		public InitializationResult(InitializationResultType type, string message)
		{
			this.type = type;
			Message = message;
		}
	}
}

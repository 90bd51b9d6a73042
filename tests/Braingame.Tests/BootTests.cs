/*
 * Boots without any exception in the output and expects the first look to offer profile creation.
 */
using Xunit;
namespace Braingame.Tests
{
	[Collection("Engine")]
	public class BootTests
	{
		[Fact]
		public void BootShowsProfileSelection()
		{
			string strBoot = GameRun.Start();
			string strLook = GameRun.Play("look");
			Assert.DoesNotContain("Exception", strBoot);
			Assert.Contains("ProfileCreationButton", strLook);
		}
	}
}

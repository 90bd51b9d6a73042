// OnlineChallengeScript has `using Neutronds.Common.Profiles.DataProfile.DataHandling;` but uses no type of it: the namespace is empty.
namespace Neutronds.Common.Profiles.DataProfile.DataHandling
{
}

// ProfileDisplayScript has `using CustomExtensions;` but calls no extension of it: the namespace is empty.
namespace CustomExtensions
{
}

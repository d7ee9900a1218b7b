// ClassicFlowController.cs imports Five.ECS but uses nothing from it; a using directive needs the
// namespace to exist, and this empty declaration is all that import asks for.
namespace Five.ECS
{
}

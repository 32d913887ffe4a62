// The GameplayActions namespace that TrueReconLogic imports.
namespace GameplayActions
{
}

// The namespace that KnowledgePieces.cs, LogoScreenEx.cs and PublisherLogoScreen.cs import with `using VELDATIX.Utils;`.
// None of the types they use lives in it in this tree.
namespace VELDATIX.Utils
{
}

// The namespace that LogoScreenEx.cs, PublisherLogoScreen.cs and Scene25BurnigBuilding.cs import with `using Screens;`.
// None of the types they use lives in it in this tree.
namespace Screens
{
}

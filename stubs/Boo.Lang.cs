// Stand-in for the Boo.Lang namespace that the scripts name in "using Boo.Lang;": they use nothing
// from it. Compiled into the scripts' own assembly, since an empty namespace is seen only there.
namespace Boo.Lang
{
}

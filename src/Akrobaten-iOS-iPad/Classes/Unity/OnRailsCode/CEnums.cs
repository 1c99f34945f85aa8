// The shared enums namespace that RevolvingTarget and TranslatingTarget import; nothing in it is used.
namespace CEnums
{
}

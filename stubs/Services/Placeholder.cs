// Stand-in placeholder; replaced by the SDK stand-ins.
namespace PlayFab { }

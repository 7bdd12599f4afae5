/*
 * Stand-in for the DOTween library (DG.Tweening), which is not rebuilt here: the scripts only name
 * this namespace in a using directive and call nothing of it.
 */
namespace DG.Tweening
{
}

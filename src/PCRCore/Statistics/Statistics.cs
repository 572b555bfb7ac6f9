// 统计命名空间：仅声明，使 using PCRCore.Statistics 能够解析
namespace PCRCore.Statistics
{
}

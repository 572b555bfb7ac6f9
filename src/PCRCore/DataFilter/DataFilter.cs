// 数据滤波命名空间：仅声明，使 using PCRCore.DataFilter 能够解析
namespace PCRCore.DataFilter
{
}

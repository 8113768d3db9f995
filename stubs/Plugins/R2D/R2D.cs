// Stand-in for the R2D add-on: the scripts name its namespace and use nothing in it.
namespace R2D
{
}

namespace DhGeometrie
{
}

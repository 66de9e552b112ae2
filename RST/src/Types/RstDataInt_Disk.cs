using RstHsaMwRpcClientInterface;

namespace RST.Types
{
}

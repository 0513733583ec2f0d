/* Stand-in for the native Cryptography library that the repository lacks: it decodes nothing and leaves the bytes as they are. */
void Decrypt(void *iData, int iSize)
{
	(void)iData; (void)iSize;
}

void Encrypt(void *iData, int iSize)
{
	(void)iData; (void)iSize;
}

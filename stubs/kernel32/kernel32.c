/*
 * Stand-in for Windows' KERNEL32.DLL on Mono: only GetPrivateProfileSectionW, which InitFileReader calls.
 * Mono maps KERNEL32.DLL to this libkernel32.so (dllmap in src/App.config); the Sender build compiles it.
 * It reads the INI file as a Czech Windows does: bytes in windows-1250, section names case-insensitive,
 * each non-empty non-comment line of the section trimmed and ended by a NUL, one more NUL at the end.
 */
#include <ctype.h>
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Converts between encodings; the result ends with two zero bytes. */
static char *convert(const char *from, const char *to, const char *input, size_t length, size_t *outLength)
{
  size_t capacity = length * 4 + 4, left = capacity;
  char *output = calloc(capacity + 2, 1), *position = output, *source = (char *)input;
  iconv_t cd = iconv_open(to, from);
  iconv(cd, &source, &length, &position, &left);
  iconv_close(cd);
  *outLength = capacity - left;
  return output;
}

static size_t length16(const uint16_t *text)
{
  size_t length = 0;
  while (text[length])
    length++;
  return length;
}

static char *trim(char *text)
{
  char *end = text + strlen(text);
  while (isspace((unsigned char)*text))
    text++;
  while (end > text && isspace((unsigned char)end[-1]))
    *--end = 0;
  return text;
}

int GetPrivateProfileSectionW(const uint16_t *appName, uint16_t *returnedString, uint32_t size, const uint16_t *fileName)
{
  size_t length, written = 0;
  int inSection = 0;
  char *name = convert("UTF-16LE", "UTF-8", (const char *)fileName, length16(fileName) * 2, &length);
  char *section = convert("UTF-16LE", "UTF-8", (const char *)appName, length16(appName) * 2, &length);
  FILE *file = fopen(name, "rb");
  returnedString[0] = 0;
  if (file != NULL)
  {
    fseek(file, 0, SEEK_END);
    long fileLength = ftell(file);
    char *bytes = malloc(fileLength + 1);
    fseek(file, 0, SEEK_SET);
    fileLength = (long)fread(bytes, 1, fileLength, file);
    fclose(file);

    char *text = convert("WINDOWS-1250", "UTF-8", bytes, fileLength, &length);
    for (char *line = strtok(text, "\r\n"); line != NULL; line = strtok(NULL, "\r\n"))
    {
      line = trim(line);
      if (*line == '[')
      {
        char *end = strchr(line, ']');
        if (end != NULL)
          *end = 0;
        inSection = strcasecmp(trim(line + 1), section) == 0;
      }
      else if (inSection && *line != 0 && *line != ';')
      {
        uint16_t *wide = (uint16_t *)convert("UTF-8", "UTF-16LE", line, strlen(line), &length);
        length /= 2;
        if (written + length + 2 > size)
          break;
        memcpy(returnedString + written, wide, length * 2);
        written += length;
        returnedString[written++] = 0;
        free(wide);
      }
    }
    returnedString[written] = 0;
    free(text);
    free(bytes);
  }
  free(name);
  free(section);
  return (int)written;
}

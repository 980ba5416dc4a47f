/* Stand-in for the ezXML native library (libezXml.so) that the engine's Evtero.Xml reads XML
 * (bitmap fonts) through: parses a document into the node tree of 006's ezxml struct and answers
 * ezxml_parse_str, ezxml_child, ezxml_attr and ezxml_free. Built by .ci/run into bin/libezXml.so. */
#include <stdlib.h>
#include <string.h>

typedef struct ezxml *ezxml_t;
struct ezxml {
	char *name;
	char **attr;
	char *txt;
	unsigned int off;
	ezxml_t next, sibling, ordered, child, parent;
	short flags;
};

static ezxml_t new_node(void)
{
	ezxml_t node = calloc(1, sizeof(struct ezxml));
	node->attr = calloc(1, sizeof(char *));
	node->txt = calloc(1, 1);
	return node;
}

static void free_node(ezxml_t node)
{
	ezxml_t child = node->child, ordered;
	for (; child; child = ordered) {
		ordered = child->ordered;
		free_node(child);
	}
	for (char **a = node->attr; *a; a++)
		free(*a);
	free(node->attr);
	free(node->name);
	free(node->txt);
	free(node);
}

static void add_child(ezxml_t parent, ezxml_t node)
{
	ezxml_t c = parent->child, last = NULL;
	node->parent = parent;
	node->off = strlen(parent->txt);
	if (!c) {
		parent->child = node;
		return;
	}
	while (c->ordered)
		c = c->ordered;
	c->ordered = node;
	for (c = parent->child; c && strcmp(c->name, node->name); c = c->sibling)
		last = c;
	if (!c) {
		last->sibling = node;
		return;
	}
	while (c->next)
		c = c->next;
	c->next = node;
}

static void put_utf8(char **d, unsigned long c)
{
	if (c < 0x80) {
		*(*d)++ = c;
	} else if (c < 0x800) {
		*(*d)++ = 0xC0 | (c >> 6);
		*(*d)++ = 0x80 | (c & 0x3F);
	} else if (c < 0x10000) {
		*(*d)++ = 0xE0 | (c >> 12);
		*(*d)++ = 0x80 | ((c >> 6) & 0x3F);
		*(*d)++ = 0x80 | (c & 0x3F);
	} else {
		*(*d)++ = 0xF0 | (c >> 18);
		*(*d)++ = 0x80 | ((c >> 12) & 0x3F);
		*(*d)++ = 0x80 | ((c >> 6) & 0x3F);
		*(*d)++ = 0x80 | (c & 0x3F);
	}
}

/* Copies s[0..n) with the character and predefined entity references replaced. */
static char *decode(const char *s, size_t n, int entities)
{
	static const char *names[] = { "lt;", "<", "gt;", ">", "amp;", "&", "quot;", "\"", "apos;", "'" };
	char *r = malloc(n + 1), *d = r;
	const char *end = s + n;
	while (s < end) {
		if (*s != '&' || !entities) {
			*d++ = *s++;
			continue;
		}
		const char *semi = memchr(s, ';', end - s);
		size_t i;
		if (semi && s[1] == '#') {
			put_utf8(&d, s[2] == 'x' ? strtoul(s + 3, NULL, 16) : strtoul(s + 2, NULL, 10));
			s = semi + 1;
			continue;
		}
		for (i = 0; semi && i < 10; i += 2) {
			if ((size_t)(semi - s) == strlen(names[i]) && !strncmp(s + 1, names[i], semi - s)) {
				*d++ = *names[i + 1];
				s = semi + 1;
				break;
			}
		}
		if (!semi || i == 10)
			*d++ = *s++;
	}
	*d = 0;
	return r;
}

static void append_txt(ezxml_t node, const char *s, size_t n, int entities)
{
	char *t = decode(s, n, entities);
	size_t len = strlen(node->txt);
	node->txt = realloc(node->txt, len + strlen(t) + 1);
	strcpy(node->txt + len, t);
	free(t);
}

static const char *find(const char *s, const char *end, const char *what)
{
	size_t n = strlen(what);
	for (; s + n <= end; s++)
		if (!memcmp(s, what, n))
			return s;
	return NULL;
}

static int is_space(char c)
{
	return c == ' ' || c == '\t' || c == '\r' || c == '\n';
}

static const char *skip_space(const char *s, const char *end)
{
	while (s < end && is_space(*s))
		s++;
	return s;
}

static const char *name_end(const char *s, const char *end)
{
	while (s < end && !is_space(*s) && *s != '/' && *s != '>' && *s != '=')
		s++;
	return s;
}

/* Reads the attributes after a start tag's name; returns the position after '>' or NULL. */
static const char *parse_attrs(ezxml_t node, const char *s, const char *end, int *closed)
{
	size_t count = 0;
	for (;;) {
		s = skip_space(s, end);
		if (s < end && *s == '>') {
			*closed = 0;
			return s + 1;
		}
		if (s + 1 < end && s[0] == '/' && s[1] == '>') {
			*closed = 1;
			return s + 2;
		}
		const char *n = s, *ne = name_end(s, end);
		s = skip_space(ne, end);
		if (ne == n || s >= end || *s != '=')
			return NULL;
		s = skip_space(s + 1, end);
		if (s >= end || (*s != '"' && *s != '\''))
			return NULL;
		const char *v = s + 1, *ve = memchr(v, *s, end - v);
		if (!ve)
			return NULL;
		node->attr = realloc(node->attr, (count + 3) * sizeof(char *));
		node->attr[count++] = decode(n, ne - n, 0);
		node->attr[count++] = decode(v, ve - v, 1);
		node->attr[count] = NULL;
		s = ve + 1;
	}
}

/* Parses the whole document; a malformed one gives a root with no name and no children. */
ezxml_t ezxml_parse_str(char *str, unsigned int len)
{
	const char *s = str, *end = str + len, *e;
	ezxml_t root = NULL, cur = NULL;
	while (s < end) {
		if (*s != '<') {
			for (e = s; e < end && *e != '<'; e++)
				;
			if (cur)
				append_txt(cur, s, e - s, 1);
			s = e;
		} else if (s + 4 <= end && !memcmp(s, "<!--", 4)) {
			if (!(e = find(s + 4, end, "-->")))
				goto error;
			s = e + 3;
		} else if (s + 9 <= end && !memcmp(s, "<![CDATA[", 9)) {
			if (!(e = find(s + 9, end, "]]>")) || !cur)
				goto error;
			append_txt(cur, s + 9, e - s - 9, 0);
			s = e + 3;
		} else if (s + 1 < end && s[1] == '?') {
			if (!(e = find(s, end, "?>")))
				goto error;
			s = e + 2;
		} else if (s + 1 < end && s[1] == '!') {
			int depth = 0;
			for (e = s; e < end && (*e != '>' || depth); e++)
				depth += (*e == '[') - (*e == ']');
			if (e >= end)
				goto error;
			s = e + 1;
		} else if (s + 1 < end && s[1] == '/') {
			const char *n = s + 2, *ne = name_end(n, end);
			e = skip_space(ne, end);
			if (!cur || e >= end || *e != '>' || strlen(cur->name) != (size_t)(ne - n) || strncmp(cur->name, n, ne - n))
				goto error;
			cur = cur->parent;
			s = e + 1;
		} else {
			const char *n = s + 1, *ne = name_end(n, end);
			int closed;
			if (ne == n || (root && !cur))
				goto error;
			ezxml_t node = new_node();
			node->name = decode(n, ne - n, 0);
			if (cur)
				add_child(cur, node);
			else
				root = node;
			if (!(s = parse_attrs(node, ne, end, &closed)))
				goto error;
			if (!closed)
				cur = node;
		}
	}
	if (root && !cur)
		return root;
error:
	if (root)
		free_node(root);
	return new_node();
}

ezxml_t ezxml_child(ezxml_t xml, const char *name)
{
	for (xml = xml ? xml->child : NULL; xml && strcmp(name, xml->name); xml = xml->sibling)
		;
	return xml;
}

const char *ezxml_attr(ezxml_t xml, const char *name)
{
	if (!xml)
		return NULL;
	for (char **a = xml->attr; *a; a += 2)
		if (!strcmp(*a, name))
			return a[1];
	return NULL;
}

void ezxml_free(ezxml_t xml)
{
	if (xml)
		free_node(xml);
}
